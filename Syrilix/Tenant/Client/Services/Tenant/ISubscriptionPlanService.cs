/*
 * Client contract for subscription plans: paged search, fetch by id, save returning a Guid,
 * delete, and a read-only lookup list driven by a LookupRequest, all wrapped in ServiceResponse.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.SubscriptionPlan;

namespace Syrilix.Tenant.Client.Services.Tenant;

public interface ISubscriptionPlanService
{
    Task<ServiceResponse<PagedResult<SubscriptionPlanItem>>> SearchSubscriptionPlansAsync(SearchSubscriptionPlanRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetSubscriptionPlanResponse>> GetSubscriptionPlanAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// Save returns only a Guid, so getting the full plan after saving takes a separate
    /// GetSubscriptionPlanAsync call.
    /// </summary>
    Task<ServiceResponse<Guid>> SaveSubscriptionPlanAsync(SaveSubscriptionPlanRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteSubscriptionPlanAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetSubscriptionPlanLookupAsync(LookupRequest request, CancellationToken ct = default);
}
