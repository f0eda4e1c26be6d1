using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Syrilix.Admin.Models.Roles;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Client implementation for managing user roles in the Admin service.
/// </summary>
public class AdminRoleClient : IAdminRoleClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    public AdminRoleClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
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

    public async Task<List<RoleDto>> GetRolesAsync(string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Get, "api/roles");
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return new List<RoleDto>();
        }

        var response = await res.Content.ReadFromJsonAsync<List<RoleDto>>(JsonOptions, ct);
        return response ?? new List<RoleDto>();
    }

    public async Task<RoleDto?> GetRoleByIdAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Get, $"api/roles/{id}");
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return null;
        }

        return await res.Content.ReadFromJsonAsync<RoleDto>(JsonOptions, ct);
    }

    public async Task<bool> CreateRoleAsync(CreateRoleRequest request, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Post, "api/roles") { Content = JsonContent.Create(request, options: JsonOptions) };
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);
        return res.IsSuccessStatusCode;
    }

    public async Task<bool> UpdateRoleAsync(Guid id, UpdateRoleRequest request, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Put, $"api/roles/{id}") { Content = JsonContent.Create(request, options: JsonOptions) };
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);
        return res.IsSuccessStatusCode;
    }

    public async Task<bool> DeleteRoleAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Delete, $"api/roles/{id}");
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);
        return res.IsSuccessStatusCode;
    }
}
