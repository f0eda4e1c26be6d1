/*
 * Extends the paged request with nullable user, entity type, action, date range and Search
 * filters, separate from the inherited SearchTerm.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Audit;

public class GetAuditTrailRequest : PagedRequest
{
    public Guid? UserId { get; set; }

    public string? EntityType { get; set; }

    public string? Action { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public string? Search { get; set; }
}
