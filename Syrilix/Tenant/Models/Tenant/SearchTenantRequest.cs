using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Tenant;

public class SearchTenantRequest : PagedRequest
{
    /// <summary>
    /// Init-only, so filters are fixed once the request is bound.
    /// </summary>
    public string? Name { get; init; }
    public string? Slug { get; init; }
    public string? Status { get; init; }

    /// <summary>Si se informa, filtra por SubscriptionPlanId. Null = todos.</summary>
    public Guid? SubscriptionPlanId { get; init; }
}
