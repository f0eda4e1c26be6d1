/*
 * Calls the admin API's session endpoints over an injected HttpClient, either listing active
 * sessions (optionally for one user) or revoking one session by id. Both calls build a request,
 * attach a bearer header through ApplyAuth and send it. A non-success status comes back as an
 * empty list or false rather than an exception. A token passed per call is used first, and the
 * token in the configured options is the fallback when none is given.
 */
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Sessions;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public sealed class AdminSessionClient : IAdminSessionClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _optionsAccessor;

    public AdminSessionClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
    {
        _httpClient = httpClient;
        _optionsAccessor = options;
    }

    public async Task<List<UserSessionDto>> GetActiveSessionsAsync(Guid? userId = null, string? authToken = null, CancellationToken ct = default)
    {
        // Guid.Empty counts as no filter, so both null and an empty id fetch every session the
        // endpoint returns.
        var url = userId is not null && userId != Guid.Empty
            ? $"api/sessions?userId={userId}"
            : "api/sessions";

        using var req = new HttpRequestMessage(HttpMethod.Get, url);

        ApplyAuth(req, authToken);

        using var res = await _httpClient.SendAsync(req, ct);
        if (!res.IsSuccessStatusCode)
        {
            // A non-success status yields an empty list, which callers cannot tell apart from
            // having no sessions.
            return new List<UserSessionDto>();
        }

        return await res.Content.ReadFromJsonAsync<List<UserSessionDto>>(JsonHelper.DefaultOptions, ct) ?? new List<UserSessionDto>();
    }

    public async Task<bool> RevokeSessionAsync(Guid sessionId, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Delete, $"api/sessions/{sessionId}");

        ApplyAuth(req, authToken);

        using var res = await _httpClient.SendAsync(req, ct);
        return res.IsSuccessStatusCode;
    }

    private void ApplyAuth(HttpRequestMessage req, string? authToken)
    {
        // An empty or whitespace authToken is still not null, so it wins over the options token,
        // and then no header is set.
        var token = authToken ?? _optionsAccessor?.Value.AuthToken;
        if (!string.IsNullOrWhiteSpace(token))
        {
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
    }
}
