using System;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Billing;

/// <summary>
/// Sends a payment wall outcome from the consuming app back to the Community.
/// The Community persists the subscription state and updates BusinessProfile publication limits.
/// </summary>
public class CommunitySubscriptionSyncRequest
{
    /// <summary>
    /// TenantId may be null, but BusinessProfileId is not nullable and arrives as Guid.Empty when
    /// omitted.
    /// </summary>
    public Guid? TenantId { get; set; }
    /// <summary>FK to CommerceCommunity.BusinessProfile.Id (dest_fk_biz).</summary>
    public Guid BusinessProfileId { get; set; }
    public string TradeName { get; set; } = string.Empty;
    public string LegalName { get; set; } = string.Empty;
    public string? AdminFullName { get; set; }
    public string Email { get; set; } = string.Empty;
    public string? Phone { get; set; }
    /// <summary>One of: Free, Premium, Pro, Enterprise.</summary>
    public string Tier { get; set; } = "Pro";
    /// <summary>One of: PendingPayment, Active, AtRisk, GraceFreeze, Cancelled, Suspended.</summary>
    public string Status { get; set; } = "Active";
    /// <summary>One of: Monthly, Annual.</summary>
    public string BillingCycle { get; set; } = "Monthly";
    /// <summary>
    /// AmountPaid is 0 when omitted and is in Currency units, which default to ARS.
    /// </summary>
    public decimal AmountPaid { get; set; }
    public string Currency { get; set; } = "ARS";
    /// <summary>
    /// Both period defaults are taken once, when the object is built. AddMonths clamps to month
    /// end, so Jan 31 becomes Feb 28 or 29.
    /// </summary>
    public DateTime CurrentPeriodStart { get; set; } = DateTime.UtcNow;
    public DateTime CurrentPeriodEnd { get; set; } = DateTime.UtcNow.AddMonths(1);
    /// <summary>External payment gateway reference (MercadoPago, Stripe).</summary>
    public string? ExternalReference { get; set; }
    public string? ExternalSubscriptionId { get; set; }
    public bool CancelAtPeriodEnd { get; set; }
    public bool IsOnDemandPurchase { get; set; }
    public string? OnDemandDescription { get; set; }
    /// <summary>
    /// Plan identifier from CommerceCommunity.CommunityPlan.
    /// </summary>
    public Guid? PlanId { get; set; }
    /// <summary>
    /// Unique identifier of the legal contract approved in the Community.
    /// </summary>
    public string? TermsVersion { get; set; }
    /// <summary>
    /// Full text of the contract accepted by the customer.
    /// </summary>
    public string? ContractText { get; set; }
    /// <summary>
    /// IP Address of the user is required to comply with the contract (defaults to 0.0.0.0 if omitted).
    /// </summary>
    public string? ClientIp { get; set; }
}
