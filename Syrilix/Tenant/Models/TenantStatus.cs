/*
 * String constants for tenant states; TenantSubscriptionStatusDto.TenantStatus defaults to the
 * same "Active" text.
 */
#nullable enable

namespace Syrilix.Tenant.Models;

public static class TenantStatus
{
    public const string Active = "Active";
    public const string Suspended = "Suspended";
    public const string Canceled = "Canceled";
    public const string PendingProvisioning = "PendingProvisioning";
    public const string SuspendedForNonPayment = "SuspendedForNonPayment";
}
