using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Syrilix.Admin.Models.SecurityPolicies;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Client implementation for managing security policies in the Admin service.
/// </summary>
public class AdminSecurityPolicyClient : IAdminSecurityPolicyClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    public AdminSecurityPolicyClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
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

    public async Task<SecurityPolicyDto?> GetSecurityPolicyAsync(string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Get, "api/security-policy");
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return null;
        }

        return await res.Content.ReadFromJsonAsync<SecurityPolicyDto>(JsonOptions, ct);
    }

    public async Task<SecurityPolicyDto?> SaveSecurityPolicyAsync(SaveSecurityPolicyRequest request, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Post, "api/security-policy") { Content = JsonContent.Create(request, options: JsonOptions) };
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return null;
        }

        return await res.Content.ReadFromJsonAsync<SecurityPolicyDto>(JsonOptions, ct);
    }
}
