/*
 * City administration client over admin/cities. Search and lookup are POSTs, so their filter
 * objects travel as bodies, while fetch and delete take the city id in the route. Saving POSTs to
 * the base route using SaveCityRequest, which is taken from the admin models through an alias; the
 * other city types come from the tenant models.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Admin.City;
using SaveCityRequest = Syrilix.Admin.Models.Cities.SaveCityRequest;
using System.Net.Http;

namespace Syrilix.Tenant.Client.Services.Geography;

public class CityService : BaseApiService, ICityService
{
    private const string ApiBase = "admin/cities";

    public CityService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<PagedResult<CityItem>>> SearchCitiesAsync(SearchCityRequest rq, CancellationToken ct = default)
    {
        return await PostAsync<PagedResult<CityItem>>("admin/cities/search", rq, ct);
    }

    public async Task<ServiceResponse<GetCityResponse>> GetCityAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetCityResponse>($"{ApiBase}/{id}", ct);
    }

    public async Task<ServiceResponse<Guid>> SaveCityAsync(SaveCityRequest rq, CancellationToken ct = default)
    {
        // A single POST route serves every save, and the returned Guid is the city id as the
        // server reports it.
        return await PostAsync<Guid>(ApiBase, rq, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteCityAsync(Guid id, CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"{ApiBase}/{id}", ct);
    }

    public async Task<ServiceResponse<IReadOnlyList<Syrilix.Shared.Models.LookupItemDTO>>> GetCityLookupAsync(Syrilix.Shared.Models.LookupRequest rq, Guid? stateId = null, CancellationToken ct = default)
    {
        // With no state id the route is bare. With one, the route becomes lookup?stateId={guid}
        // and the lookup request stays in the body. Unlike the billing calls, a Guid.Empty value
        // is still appended here.
        var filterUrl = stateId.HasValue ? $"?stateId={stateId}" : "";
        return await PostAsync<IReadOnlyList<Syrilix.Shared.Models.LookupItemDTO>>(
            $"admin/cities/lookup{filterUrl}",
            rq,
            ct);
    }
}
