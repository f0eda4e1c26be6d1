namespace Syrilix.Admin.Models.Audit;

/// <summary>
/// Compact catalogs for the audit filters.
/// </summary>
public class GetAuditLookupsResponse
{
}
