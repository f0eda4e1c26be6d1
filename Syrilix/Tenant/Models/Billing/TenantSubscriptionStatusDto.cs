/*
 * Snapshot of a tenant's subscription: plan and tier, trial state, billing period, provider,
 * pricing breakdown with add-on lines, usage limits and bonus credits. Nearly every value is a
 * plain settable property with a default, such as "Trialing" status, 3 channels and ARS currency.
 * IsTrialActive is the only derived value.
 */
using Syrilix.Tenant.Models.Tenant;

namespace Syrilix.Tenant.Models.Billing;

public class TenantSubscriptionStatusDto
{
    public Guid TenantId { get; set; }
    public string TenantName { get; set; } = string.Empty;
    public string AppCode { get; set; } = "CRM";
    public Guid? PlanId { get; set; }
    public string PlanName { get; set; } = string.Empty;
    public string Tier { get; set; } = "Trial";
    public bool IsActive { get; set; }
    public bool IsTrialing { get; set; }
    public DateTime? TrialEndsAt { get; set; }
    public int DaysRemainingInTrial { get; set; }
    public string Status { get; set; } = "Trialing";
    public int ChannelsIncluded { get; set; } = 3;
    public decimal PricePerChannel { get; set; }
    public string BillingCycle { get; set; } = "Monthly";
    public DateTime CurrentPeriodStart { get; set; }
    public DateTime CurrentPeriodEnd { get; set; }
    public string? ExternalSubscriptionId { get; set; }
    public string PaymentProvider { get; set; } = "MercadoPago";
    public string? PayerEmail { get; set; }
    public bool CancelAtPeriodEnd { get; set; }
    public string Currency { get; set; } = "ARS";

    /// <summary>
    /// BasePlanPrice, AddonsMonthlyPrice and TotalMonthlyPrice are all set independently here;
    /// nothing in this class sums the first two into the total.
    /// </summary>
    public decimal BasePlanPrice { get; set; }
    public decimal AddonsMonthlyPrice { get; set; }
    public decimal TotalMonthlyPrice { get; set; }
    public List<TenantAddonModuleDto> AddonLines { get; set; } = new();

    /// <summary>
    /// True only when both conditions hold: IsTrialing true with DaysRemainingInTrial 0 yields
    /// false, as does 5 days with IsTrialing false.
    /// </summary>
    public bool IsTrialActive => IsTrialing && DaysRemainingInTrial > 0;
    public bool RequiresCardForTrial { get; set; }

    // Limits Dynamic Mapping
    public int MaxUsers { get; set; } = 10;
    /// <summary>
    /// Limits default to 10 users, 1 company, 2 warehouses and 2048 MB, and TenantStatus to
    /// "Active", unless the producer sets them.
    /// </summary>
    public int MaxCompanies { get; set; } = 1;
    public int MaxWarehouses { get; set; } = 2;
    public int MaxStorageMb { get; set; } = 2048;
    public string TenantStatus { get; set; } = "Active";

    // Bonus Quota & Extra Packs
    public bool IsBonus { get; set; }
    public int MonthlyBoostCredits { get; set; }
    public int ExtraPublicationCredits { get; set; }
    public int ExtraStorageMb { get; set; }
}
