/*
 * Wraps search, lookup, create, read, update and delete calls for units against api/units. Each
 * method settles the HTTP method, route, query and body, then returns the task from
 * AdminClientHttpHelper.SendServiceResponseAsync. It passes along the options value, which is null
 * when none were injected, and the per-call token. The lookup call is the only one that builds a
 * query string from optional flags.
 */
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Units;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public class AdminUnitClient : IAdminUnitClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    public AdminUnitClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
    {
        _httpClient = httpClient;
        _options = options;
    }

    public Task<ServiceResponse<PagedResult<UnitItem>>> SearchUnitsAsync(SearchUnitRequest request, string? authToken = null, CancellationToken ct = default)
    {
        // A null search request becomes a default SearchUnitRequest, so a body is always posted.
        return AdminClientHttpHelper.SendServiceResponseAsync<PagedResult<UnitItem>>(
            _httpClient,
            HttpMethod.Post,
            "api/units/search",
            request ?? new SearchUnitRequest(),
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetUnitLookupAsync(LookupRequest? request = null, bool useAbbreviation = false, int? take = 50, string? authToken = null, CancellationToken ct = default)
    {
        // A capacity of two matches the most parts that can be added below.
        var queryParts = new List<string>(2);
        if (useAbbreviation) queryParts.Add("useAbbreviation=true");
        if (take is not null) queryParts.Add($"take={take.Value}");
        
        // Parts are joined with "&" after a single "?". For example, useAbbreviation true with
        // take 50 gives api/units/lookup?useAbbreviation=true&take=50, while false with a null
        // take leaves the bare route.
        var url = queryParts.Count > 0 ? $"api/units/lookup?{string.Join("&", queryParts)}" : "api/units/lookup";

        return AdminClientHttpHelper.SendServiceResponseAsync<IReadOnlyList<LookupItemDTO>>(
            _httpClient,
            HttpMethod.Post,
            url,
            request ?? new LookupRequest(),
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<GetUnitResponse>> GetUnitAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        // This GET sends no body, and named arguments skip the body parameter, as in the DELETE
        // below.
        return AdminClientHttpHelper.SendServiceResponseAsync<GetUnitResponse>(
            _httpClient,
            HttpMethod.Get,
            $"api/units/{id}",
            options: _options?.Value,
            authToken: authToken,
            ct: ct);
    }

    public Task<ServiceResponse<SaveUnitResponse>> CreateUnitAsync(SaveUnitRequest request, string? authToken = null, CancellationToken ct = default)
    {
        // Create and update forward their request unchanged, with no replacement for null.
        return AdminClientHttpHelper.SendServiceResponseAsync<SaveUnitResponse>(
            _httpClient,
            HttpMethod.Post,
            "api/units",
            request,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<SaveUnitResponse>> UpdateUnitAsync(Guid id, SaveUnitRequest request, string? authToken = null, CancellationToken ct = default)
    {
        // PUT to the id route with the same request type as create.
        return AdminClientHttpHelper.SendServiceResponseAsync<SaveUnitResponse>(
            _httpClient,
            HttpMethod.Put,
            $"api/units/{id}",
            request,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<DeleteUnitResponse>> DeleteUnitAsync(Guid id, string? authToken = null, CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<DeleteUnitResponse>(
            _httpClient,
            HttpMethod.Delete,
            $"api/units/{id}",
            options: _options?.Value,
            authToken: authToken,
            ct: ct);
    }
}
