/*
 * Defines the same search, get, save, delete and lookup operations for states. SaveStateRequest is
 * aliased to the Admin models type, and only the lookup accepts a CancellationToken.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Admin.State;
using SaveStateRequest = Syrilix.Admin.Models.States.SaveStateRequest;

namespace Syrilix.Tenant.Client.Services.Geography;

public interface IProvinceService
{
    Task<ServiceResponse<PagedResult<StateItem>>> SearchStatesAsync(SearchStateRequest request);
    Task<ServiceResponse<GetStateResponse>> GetStateAsync(Guid id);
    Task<ServiceResponse<Guid>> SaveStateAsync(SaveStateRequest request);
    Task<ServiceResponse<bool>> DeleteStateAsync(Guid id);
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetStateLookupAsync(LookupRequest request, CancellationToken ct = default);
}
