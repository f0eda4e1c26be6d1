namespace Syrilix.ERP.Models.Admin.Warehouse;

/// <summary>
/// DTO for Warehouse quota information.
/// Reports how many locations are currently active versus how many the subscription allows.
/// </summary>
public class WarehouseQuotaResponse
{
    /// <summary>
    /// Number of active warehouse locations for this organization.
    /// </summary>
    public int ActiveCount { get; set; }

    /// <summary>
    /// Maximum number of warehouse locations allowed by the organization's subscription.
    /// Zero or negative value = unlimited.
    /// </summary>
    public int MaxAllowed { get; set; }

    /// <summary>
    /// True when the limit is unlimited (MaxAllowed is zero or negative).
    /// </summary>
    public bool IsUnlimited => MaxAllowed <= 0;

    /// <summary>
    /// True when the limit has been reached and no more warehouse locations can be created.
    /// </summary>
    public bool IsLimitReached => MaxAllowed > 0 && ActiveCount >= MaxAllowed;
}
