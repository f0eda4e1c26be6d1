/*
 * Row shape for tenant lists, with identity, schema, status, feature flags, plan name and app
 * code, community flags and last activity; IsCommunityOnly is computed from SchemaName and is
 * never set.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Tenant;

public class TenantItem
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Slug { get; set; } = string.Empty;
    public string? CustomDomain { get; set; }
    /// <summary>
    /// SchemaName drives IsCommunityOnly below, case-insensitively: "community_only_x1" or
    /// "COMMUNITY_ONLY_x1" gives true, while null, empty or whitespace gives false.
    /// </summary>
    public string SchemaName { get; set; } = string.Empty;
    public string Status { get; set; } = "PendingProvisioning";
    public DateTime CreatedAt { get; set; }
    public string? CreatedBy { get; set; }
    public bool CloudSync { get; set; }
    public bool EnableStore { get; set; }
    public string? SubscriptionPlanName { get; set; }
    public string? SubscriptionPlanAppCode { get; set; }
    /// <summary>
    /// Marcador derivado del campo persistido: schemas creados via
    /// CommunityGuestPromotionService.ProvisionCommunityOnlySchemaAsync usan el
    /// prefijo "community_only_". UI lo usa para bloquear Save/Delete.
    /// </summary>
    public bool IsCommunityOnly => !string.IsNullOrWhiteSpace(SchemaName)
        && SchemaName.StartsWith("community_only_", StringComparison.OrdinalIgnoreCase);

    public bool HasCommunityAccount { get; set; }
    public bool CommunityIsBonus { get; set; }
    public DateTime? LastActivityAt { get; set; }
}
