/*
 * Searches, looks up, reads, creates, updates and deletes cities over HTTP. Each method makes one
 * call to AdminClientHttpHelper.SendServiceResponseAsync, passing the HTTP verb, a relative route,
 * an optional body, the optional client options, the caller's token and the cancellation token.
 * The helper sends the request and parses the ServiceResponse envelope. No state is kept beyond
 * the injected HttpClient and options.
 */
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Cities;
using CityItem = Syrilix.Tenant.Models.Admin.City.CityItem;
using GetCityResponse = Syrilix.Tenant.Models.Admin.City.GetCityResponse;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

public class AdminCityClient : IAdminCityClient
{
  private readonly HttpClient _httpClient;
  private readonly IOptions<SyrilixAdminClientOptions>? _options;

  public AdminCityClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
  {
    _httpClient = httpClient;
    _options = options;
  }

  public Task<ServiceResponse<PagedResult<CityItem>>> SearchCitiesAsync(SearchCityRequest request, string? authToken = null, CancellationToken ct = default)
  {
    // A null request is replaced by an empty SearchCityRequest, so a body is always sent.
    return AdminClientHttpHelper.SendServiceResponseAsync<PagedResult<CityItem>>(
                   _httpClient,
            HttpMethod.Post,
            "api/cities/search",
            request ?? new SearchCityRequest(),
            _options?.Value,
            authToken,
                   ct);
  }

  public Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetCityLookupAsync(LookupRequest? request = null, Guid? stateId = null, int? take = 50, string? authToken = null, CancellationToken ct = default)
  {
    // Example: a stateId and the default take of 50 give
    // "api/cities/lookup?stateId=<guid>&take=50". Guid.Empty counts as no state filter, and take =
    // null leaves the parameter out.
    var queryParts = new List<string>(2);
    if (stateId is { } sid && sid != Guid.Empty) queryParts.Add($"stateId={sid}");
    if (take is { } t) queryParts.Add($"take={t}");

    var url = queryParts.Count > 0
            ? $"api/cities/lookup?{string.Join("&", queryParts)}"
            : "api/cities/lookup";

    // Lookup is a POST: the filter object travels in the body and stateId and take in the query
    // string. A null filter is sent as an empty LookupRequest.
    return AdminClientHttpHelper.SendServiceResponseAsync<IReadOnlyList<LookupItemDTO>>(
                   _httpClient,
            HttpMethod.Post,
            url,
            request ?? new LookupRequest(),
            _options?.Value,
            authToken,
                   ct);
  }

  public Task<ServiceResponse<GetCityResponse>> GetCityAsync(Guid id, string? authToken = null, CancellationToken ct = default)
  {
    // Reads and deletes send no body; the id travels only in the route.
    return AdminClientHttpHelper.SendServiceResponseAsync<GetCityResponse>(
                   _httpClient,
            HttpMethod.Get,
            $"api/cities/{id}",
            null,
            _options?.Value,
            authToken,
                   ct);
  }

  public Task<ServiceResponse<SaveCityResponse>> CreateCityAsync(SaveCityRequest request, string? authToken = null, CancellationToken ct = default)
  {
    return AdminClientHttpHelper.SendServiceResponseAsync<SaveCityResponse>(
                   _httpClient,
            HttpMethod.Post,
            "api/cities",
            request,
            _options?.Value,
            authToken,
                   ct);
  }

  public Task<ServiceResponse<SaveCityResponse>> UpdateCityAsync(Guid id, SaveCityRequest request, string? authToken = null, CancellationToken ct = default)
  {
    // The route id identifies the city. The helper is not given any check that it matches data
    // inside the request body.
    return AdminClientHttpHelper.SendServiceResponseAsync<SaveCityResponse>(
                   _httpClient,
            HttpMethod.Put,
            $"api/cities/{id}",
            request,
            _options?.Value,
            authToken,
                   ct);
  }

  public Task<ServiceResponse<DeleteCityResponse>> DeleteCityAsync(Guid id, string? authToken = null, CancellationToken ct = default)
  {
    return AdminClientHttpHelper.SendServiceResponseAsync<DeleteCityResponse>(
                   _httpClient,
            HttpMethod.Delete,
            $"api/cities/{id}",
            null,
            _options?.Value,
            authToken,
                   ct);
  }
}
