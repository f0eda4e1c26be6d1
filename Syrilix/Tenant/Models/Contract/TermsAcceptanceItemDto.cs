/*
 * Describes one stored terms acceptance: who accepted which version for which plan and app, when,
 * from which IP and device, and a hash of the accepted text.
 */
namespace Syrilix.Tenant.Models.Contract;

public class TermsAcceptanceItemDto
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public Guid UserId { get; set; }
    public Guid? SubscriptionPlanId { get; set; }
    public string? PlanName { get; set; }
    public string TermsVersion { get; set; } = string.Empty;
    public string TermsTextHash { get; set; } = string.Empty;
    public DateTime AcceptedAt { get; set; }
    public string? ClientIp { get; set; }
    public string? HardwareId { get; set; }
    public string AppCode { get; set; } = string.Empty;
}
