/*
 * Data shapes for one page of the audit trail: the entries plus the total count and the page
 * number and size. Each entry records who acted, from which IP, on which entity type and key, the
 * action, optional before and after values, and when it happened.
 */
namespace Syrilix.Admin.Models.Audit;

/// <summary>
/// One page of the audit trail.
/// </summary>
public class GetAuditTrailResponse
{
    public List<AuditTrailEntryDto> Audits { get; set; } = [];
    public int Total { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
}

/// <summary>
/// One audit trail event.
/// </summary>
public class AuditTrailEntryDto
{
    public Guid AuditTrailId { get; set; }
    public Guid? UserId { get; set; }
    public string Login { get; set; } = string.Empty;
    public string ClientIp { get; set; } = string.Empty;
    public string EntityType { get; set; } = string.Empty;
    public string PrimaryKey { get; set; } = string.Empty;
    public string Action { get; set; } = string.Empty;
    public string? OldValues { get; set; }
    public string? NewValues { get; set; }
    public DateTime CreatedAt { get; set; }
}
