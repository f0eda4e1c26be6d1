/*
 * Probes the admin API's version endpoint to report whether it is reachable, how long it took and
 * which version it reports. CheckHealthAsync turns a non-success status, a timeout or any
 * exception into an AdminSystemHealthResult instead of throwing. GetApiVersionAsync reuses that
 * result, so a failed probe shows up as a null version. A five-second limit is layered on top of
 * the caller's token through a linked source.
 */
using Syrilix.Admin.Models.System;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public class AdminSystemClient : IAdminSystemClient
{
    /// <summary>
    /// Upper bound for one probe. The timeout message below repeats this value as text, so the two
    /// must change together.
    /// </summary>
    private static readonly TimeSpan HealthProbeTimeout = TimeSpan.FromSeconds(5);
    private readonly HttpClient _httpClient;
    private readonly ILogger<AdminSystemClient>? _logger;

    public AdminSystemClient(HttpClient httpClient, ILogger<AdminSystemClient>? logger = null)
    {
        _httpClient = httpClient;
        _logger = logger;
    }

    public async Task<string?> GetApiVersionAsync(CancellationToken ct = default)
    {
        var health = await CheckHealthAsync(ct);
        return health.ApiVersion;
    }

    public async Task<AdminSystemHealthResult> CheckHealthAsync(CancellationToken ct = default)
    {
        var sw = Stopwatch.StartNew();
        // Linked so that either the caller's cancellation or the timeout cancels both the request
        // and the body read.
        using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        timeoutCts.CancelAfter(HealthProbeTimeout);

        try
        {
            using var res = await _httpClient.GetAsync("api/system/version", timeoutCts.Token);
            // Latency covers sending the request and receiving the response, and stops before JSON
            // parsing.
            sw.Stop();

            if (!res.IsSuccessStatusCode)
            {
                return new AdminSystemHealthResult
                {
                    IsOnline = false,
                    LatencyMs = sw.ElapsedMilliseconds,
                    Message = $"Admin API devolvió HTTP {(int)res.StatusCode} ({res.ReasonPhrase})"
                };
            }

            var payload = await res.Content.ReadFromJsonAsync<ServiceResponse<AdminVersionResponse>>(
                JsonHelper.DefaultOptions,
                timeoutCts.Token);

            // The payload, its data and the version may each be null. A blank version becomes
            // null, and the message then leaves the version out.
            var version = payload?.Data?.ApiVersion?.Trim();

            return new AdminSystemHealthResult
            {
                IsOnline = true,
                ApiVersion = string.IsNullOrWhiteSpace(version) ? null : version,
                LatencyMs = sw.ElapsedMilliseconds,
                Message = string.IsNullOrWhiteSpace(version)
                    ? $"Admin API operativa ({sw.ElapsedMilliseconds} ms)"
                    : $"Admin API v{version} operativa ({sw.ElapsedMilliseconds} ms)"
            };
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            // Reached only when the linked timeout fired and the caller's token did not. If the
            // caller cancelled, the filter fails and the general catch below reports it as
            // unreachable instead of rethrowing.
            sw.Stop();
            return new AdminSystemHealthResult
            {
                IsOnline = false,
                LatencyMs = sw.ElapsedMilliseconds,
                Message = "Timeout al consultar Admin API (>5s)"
            };
        }
        catch (Exception ex)
        {
            sw.Stop();
            _logger?.LogDebug(ex, "No se pudo consultar el estado/versión de Syrilix.Admin.API.");
            return new AdminSystemHealthResult
            {
                IsOnline = false,
                LatencyMs = sw.ElapsedMilliseconds,
                Message = $"No alcanzable: {ex.Message}"
            };
        }
    }
}
