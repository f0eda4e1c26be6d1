/*
 * Carries one audit-trail entry: the entry and optional user identifiers, login and client IP, the
 * entity type, the entity id kept as a string, the action, old and new values as text, and the
 * creation time.
 */
namespace Syrilix.ERP.Models.Audit;

/// <summary>
/// Row of the audit trail viewer.
/// </summary>
public class AuditItem
{
    public Guid AuditTrailId { get; set; }
    public Guid? UserId { get; set; }
    public string Login { get; set; } = string.Empty;
    public string ClientIp { get; set; } = string.Empty;
    public string EntityType { get; set; } = string.Empty;
    public string EntityId { get; set; } = string.Empty;
    public string Action { get; set; } = string.Empty;
    public string OldValues { get; set; } = string.Empty;
    public string NewValues { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
}
