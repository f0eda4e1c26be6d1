/*
 * Holds the result of a subscription sync: the tenant, subscription, plan and invoice ids, the
 * status, the period end, the cancel-at-period-end flag and whether a tenant bonus applied.
 */
using System;

namespace Syrilix.Tenant.Models.Billing;

public class CommunitySubscriptionSyncResponse
{
    public Guid TenantId { get; set; }
    public Guid TenantSubscriptionId { get; set; }
    public Guid? SubscriptionPlanId { get; set; }
    public Guid? InvoiceId { get; set; }
    public string Status { get; set; } = "Active";
    public bool IsTenantBonus { get; set; }
    public DateTime CurrentPeriodEnd { get; set; }
    public bool CancelAtPeriodEnd { get; set; }
}
