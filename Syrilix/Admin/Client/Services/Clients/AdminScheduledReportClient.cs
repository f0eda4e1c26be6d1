using System.Net.Http.Headers;
using System.Net.Http.Json;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Reports;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Client implementation for managing scheduled reports in the Admin service.
/// </summary>
public class AdminScheduledReportClient : IAdminScheduledReportClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    public AdminScheduledReportClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
    {
        _httpClient = httpClient;
        _options = options;
    }

    private void SetAuthorizationHeader(HttpRequestMessage request, string? authToken)
    {
        var token = authToken ?? _options?.Value.AuthToken;
        if (!string.IsNullOrWhiteSpace(token))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
    }

    public async Task<ServiceResponse<List<ScheduledReportDto>>> GetScheduledReportsAsync(string? appCode = null, string? authToken = null, CancellationToken ct = default)
    {
        var url = string.IsNullOrWhiteSpace(appCode)
            ? "api/scheduled-reports"
            : "api/scheduled-reports?appCode=" + Uri.EscapeDataString(appCode.Trim().ToUpperInvariant());
        using var req = new HttpRequestMessage(HttpMethod.Get, url);
        SetAuthorizationHeader(req, authToken);
        return await SendServiceResponseAsync<List<ScheduledReportDto>>(req, ct);
    }

    public async Task<ServiceResponse<ScheduledReportDto>> SaveScheduledReportAsync(ScheduledReportRequest request, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Post, "api/scheduled-reports/save") { Content = JsonContent.Create(request, options: JsonHelper.DefaultOptions) };
        SetAuthorizationHeader(req, authToken);
        return await SendServiceResponseAsync<ScheduledReportDto>(req, ct);
    }

    public async Task<ServiceResponse<ScheduledReportDto>> ToggleScheduledReportAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Post, $"api/scheduled-reports/{id}/toggle");
        SetAuthorizationHeader(req, authToken);
        return await SendServiceResponseAsync<ScheduledReportDto>(req, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteScheduledReportAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Delete, $"api/scheduled-reports/{id}");
        SetAuthorizationHeader(req, authToken);
        return await SendServiceResponseAsync<bool>(req, ct);
    }

    private async Task<ServiceResponse<T>> SendServiceResponseAsync<T>(HttpRequestMessage request, CancellationToken ct)
    {
        try
        {
            var res = await _httpClient.SendAsync(request, ct);
            if (res.Content.Headers.ContentLength == 0 && !res.IsSuccessStatusCode)
            {
                return new ServiceResponse<T>().AddError(Err.Net.HttpError, (int)res.StatusCode, res.ReasonPhrase);
            }

            var serviceResponse = await res.Content.ReadFromJsonAsync<ServiceResponse<T>>(JsonHelper.DefaultOptions, ct);
            if (serviceResponse != null)
            {
                if (!res.IsSuccessStatusCode && serviceResponse.Status)
                {
                    serviceResponse.AddError(Err.Net.HttpError, (int)res.StatusCode, res.ReasonPhrase);
                }
                return serviceResponse;
            }

            return res.IsSuccessStatusCode
                ? new ServiceResponse<T>().AddError(Err.Net.EmptyAdminServerResponse)
                : new ServiceResponse<T>().AddError(Err.Net.HttpError, (int)res.StatusCode, res.ReasonPhrase);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            return new ServiceResponse<T>().AddError(Err.Net.AdminApiCommunicationError, ex.Message);
        }
    }
}
