/*
 * Describes a subscription plan with init-only values: price and currency, trial settings,
 * capacity limits, prices for extras, publication limits, boost prices, storage renewal and
 * cameras. Most numeric fields have non-zero defaults, so a plan created without them still has
 * these values.
 */
namespace Syrilix.Tenant.Models.SubscriptionPlan;

/// <summary>
/// Represents a subscription plan with its configuration limits and pricing.
/// </summary>
public class SubscriptionPlanItem
{
    public Guid SubscriptionPlanId { get; init; }
    /// <summary>
    /// null! only silences the nullable warning, so AppCode stays null unless an initializer sets
    /// it.
    /// </summary>
    public string AppCode { get; init; } = null!;
    public string Name { get; init; } = string.Empty;
    public decimal MonthlyPrice { get; init; }
    public string Currency { get; init; } = "ARS";
    public int TrialDays { get; init; }
    public bool IsFree { get; init; }
    /// <summary>
    /// A percent value, and no range is enforced here.
    /// </summary>
    public decimal AnnualDiscountPercent { get; init; }
    public bool RequiresCardForTrial { get; init; }
    public int MaxCompanies { get; init; } = 1;
    public int MaxWarehouses { get; init; } = 2;
    public int MaxUsers { get; init; }
    /// <summary>
    /// ExtraCompanyPrice, ExtraWarehousePrice and ExtraUserPrice have non-zero defaults, so a plan
    /// that leaves them unset still carries these prices.
    /// </summary>
    public decimal ExtraCompanyPrice { get; init; } = 15000;
    public decimal ExtraWarehousePrice { get; init; } = 8000;
    public decimal ExtraUserPrice { get; init; } = 5000;
    /// <summary>
    /// The publication limits from MaxCommercialOffers to MaxShowroomItems default to -1, unlike
    /// the capacity limits above, which default to positive counts or zero.
    /// </summary>
    public int MaxCommercialOffers { get; init; } = -1;
    public int MaxSurplusOffers { get; init; } = -1;
    public int MaxJobOffers { get; init; } = -1;
    public int MaxPurchasePools { get; init; } = -1;
    public int MaxPurchaseRequests { get; init; } = -1;
    public int MaxShowroomItems { get; init; } = -1;
    /// <summary>
    /// Defaults to 0, unlike the renewal fields below.
    /// </summary>
    public int MaxStorageMb { get; init; }
    public int MonthlyBoostCredits { get; init; }
    public decimal BoostPrice7Days { get; init; } = 7500;
    public decimal BoostPrice15Days { get; init; } = 12500;
    public decimal BoostPrice30Days { get; init; } = 19900;
    public decimal ExtraPublicationPrice { get; init; } = 4500;
    /// <summary>
    /// Storage renewal comes in blocks of BucketRenewalMb, by default 250, at BucketRenewalPrice
    /// each, with at most MaxBucketRenewals renewals, by default 3.
    /// </summary>
    public int BucketRenewalMb { get; init; } = 250;
    public decimal BucketRenewalPrice { get; init; } = 6500;
    public int MaxBucketRenewals { get; init; } = 3;
    public int MaxCameras { get; init; } = 4;
    public decimal ExtraCameraPrice { get; init; } = 7000;
    public bool Active { get; init; }
    /// <summary>
    /// A plain count stored as given; nothing here derives it.
    /// </summary>
    public int ModuleCount { get; init; }
}
