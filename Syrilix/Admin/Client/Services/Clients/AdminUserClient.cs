/*
 * Calls the admin API's user endpoints to list users (optionally scoped to a tenant), read one
 * user, and create, update or delete users. Requests are built by
 * AdminClientHttpHelper.CreateRequest from the options value, the per-call token and, where the
 * method accepts one, a tenant id, then sent on the injected HttpClient. Reads return an empty
 * list or null on a non-success status. Writes come in pairs, where the bool form awaits the
 * WithResult form and keeps only its Status.
 */
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Users;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public class AdminUserClient : IAdminUserClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    public AdminUserClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
    {
        _httpClient = httpClient;
        _options = options;
    }

    public async Task<List<UserDto>> GetUsersAsync(string? authToken = null, CancellationToken ct = default)
    {
        // Unscoped listing, which passes a null tenant id to the tenant-aware method.
        return await GetUsersByTenantAsync(tenantId: null, authToken: authToken, ct: ct);
    }

    public async Task<List<UserDto>> GetUsersByTenantAsync(Guid? tenantId, string? authToken = null, CancellationToken ct = default)
    {
        using var req = AdminClientHttpHelper.CreateRequest(HttpMethod.Get, "api/users", options: _options?.Value, authToken: authToken, tenantId: tenantId);
        using var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            // Any non-success status gives an empty list, so an error and an empty result look the
            // same to callers.
            return new List<UserDto>();
        }

        return await res.Content.ReadFromJsonAsync<List<UserDto>>(
            JsonHelper.DefaultOptions,
            ct) ?? new List<UserDto>();
    }

    public async Task<UserDetailDto?> GetUserByIdAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        // No tenant id is passed here, unlike the list and write calls.
        using var req = AdminClientHttpHelper.CreateRequest(HttpMethod.Get, $"api/users/{id}", options: _options?.Value, authToken: authToken);
        using var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            // Any non-success status, including not found, returns null.
            return null;
        }

        return await res.Content.ReadFromJsonAsync<UserDetailDto>(
            JsonHelper.DefaultOptions,
            ct);
    }

    public async Task<bool> CreateUserAsync(CreateUserRequest request, string? authToken = null, CancellationToken ct = default)
    {
        // ct is passed by name because the third positional parameter is tenantId, which the bool
        // wrappers always leave null.
        var response = await CreateUserWithResultAsync(request, authToken, ct: ct);
        return response.Status;
    }

    public async Task<Syrilix.Shared.Models.ServiceResponse<UserDto>> CreateUserWithResultAsync(CreateUserRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default)
    {
        using var req = AdminClientHttpHelper.CreateRequest(HttpMethod.Post, "api/users", request, _options?.Value, authToken: authToken, tenantId: tenantId);
        using var res = await _httpClient.SendAsync(req, ct);

        // Handling of the status code and body is left to ParseServiceResponseAsync, and its
        // ServiceResponse is returned as given.
        return await AdminClientHttpHelper.ParseServiceResponseAsync<UserDto>(res, ct);
    }

    public async Task<bool> UpdateUserAsync(Guid id, UpdateUserRequest request, string? authToken = null, CancellationToken ct = default)
    {
        var response = await UpdateUserWithResultAsync(id, request, authToken, ct: ct);
        return response.Status;
    }

    public async Task<Syrilix.Shared.Models.ServiceResponse<UserDto>> UpdateUserWithResultAsync(Guid id, UpdateUserRequest request, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default)
    {
        using var req = AdminClientHttpHelper.CreateRequest(HttpMethod.Put, $"api/users/{id}", request, _options?.Value, authToken: authToken, tenantId: tenantId);
        using var res = await _httpClient.SendAsync(req, ct);

        return await AdminClientHttpHelper.ParseServiceResponseAsync<UserDto>(res, ct);
    }

    public async Task<bool> DeleteUserAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        var response = await DeleteUserWithResultAsync(id, authToken, ct: ct);
        return response.Status;
    }

    public async Task<Syrilix.Shared.Models.ServiceResponse<bool>> DeleteUserWithResultAsync(Guid id, string? authToken = null, Guid? tenantId = null, CancellationToken ct = default)
    {
        using var req = AdminClientHttpHelper.CreateRequest(HttpMethod.Delete, $"api/users/{id}", options: _options?.Value, authToken: authToken, tenantId: tenantId);
        using var res = await _httpClient.SendAsync(req, ct);

        // The delete result carries a bool payload, and DeleteUserAsync keeps only the response
        // Status.
        return await AdminClientHttpHelper.ParseServiceResponseAsync<bool>(res, ct);
    }
}
