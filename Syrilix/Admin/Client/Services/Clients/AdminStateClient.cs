/*
 * Exposes create, read, update, delete, search and lookup calls for states against api/states.
 * Each method only chooses the HTTP method, route and body and hands them to
 * AdminClientHttpHelper.SendServiceResponseAsync, together with the options value and the per-call
 * token. It returns that ServiceResponse task without awaiting it. Options are optional at
 * construction, so the helper receives null options when none were registered.
 */
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.States;
using StateItem = Syrilix.Tenant.Models.Admin.State.StateItem;
using GetStateResponse = Syrilix.Tenant.Models.Admin.State.GetStateResponse;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public class AdminStateClient : IAdminStateClient
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Null when no options were injected, and read through ?.Value on every call.
    /// </summary>
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    public AdminStateClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
    {
        _httpClient = httpClient;
        _options = options;
    }

    public Task<ServiceResponse<PagedResult<StateItem>>> SearchStatesAsync(SearchStateRequest request, string? authToken = null, CancellationToken ct = default)
    {
        // A null search request is replaced by a default one, so the POST always carries a body.
        return AdminClientHttpHelper.SendServiceResponseAsync<PagedResult<StateItem>>(
            _httpClient,
            HttpMethod.Post,
            "api/states/search",
            request ?? new SearchStateRequest(),
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetStateLookupAsync(LookupRequest? request = null, int? take = 50, string? authToken = null, CancellationToken ct = default)
    {
        // A null take leaves the query out, while the default of 50 gives
        // api/states/lookup?take=50.
        var url = take is null ? "api/states/lookup" : $"api/states/lookup?take={take.Value}";

        return AdminClientHttpHelper.SendServiceResponseAsync<IReadOnlyList<LookupItemDTO>>(
            _httpClient,
            HttpMethod.Post,
            url,
            request ?? new LookupRequest(),
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<GetStateResponse>> GetStateAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        // GET and DELETE send no body and use named arguments to skip the body parameter.
        return AdminClientHttpHelper.SendServiceResponseAsync<GetStateResponse>(
            _httpClient,
            HttpMethod.Get,
            $"api/states/{id}",
            options: _options?.Value,
            authToken: authToken,
            ct: ct);
    }

    public Task<ServiceResponse<SaveStateResponse>> CreateStateAsync(SaveStateRequest request, string? authToken = null, CancellationToken ct = default)
    {
        // The request is passed as-is. Unlike search and lookup, a null request here is not
        // replaced with a default.
        return AdminClientHttpHelper.SendServiceResponseAsync<SaveStateResponse>(
            _httpClient,
            HttpMethod.Post,
            "api/states",
            request,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<SaveStateResponse>> UpdateStateAsync(Guid id, SaveStateRequest request, string? authToken = null, CancellationToken ct = default)
    {
        // Update sends PUT to the id route with the same request type as create.
        return AdminClientHttpHelper.SendServiceResponseAsync<SaveStateResponse>(
            _httpClient,
            HttpMethod.Put,
            $"api/states/{id}",
            request,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<DeleteStateResponse>> DeleteStateAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<DeleteStateResponse>(
            _httpClient,
            HttpMethod.Delete,
            $"api/states/{id}",
            options: _options?.Value,
            authToken: authToken,
            ct: ct);
    }
}
