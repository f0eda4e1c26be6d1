/*
 * Defines client calls for city records: paged search, get by id, save returning the id, delete,
 * and a lookup list. SaveCityRequest is aliased to the Admin models type, while the other city
 * types come from the tenant models namespace.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Admin.City;
using SaveCityRequest = Syrilix.Admin.Models.Cities.SaveCityRequest;

namespace Syrilix.Tenant.Client.Services.Geography;

public interface ICityService
{
    Task<ServiceResponse<PagedResult<CityItem>>> SearchCitiesAsync(SearchCityRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetCityResponse>> GetCityAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<Guid>> SaveCityAsync(SaveCityRequest rq, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteCityAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// stateId is optional and defaults to null.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetCityLookupAsync(LookupRequest rq, Guid? stateId = null, CancellationToken ct = default);
}
