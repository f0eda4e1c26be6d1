/*
 * Paged log query with optional filters for level, category, user, date range and free-text
 * search.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Log;

public class GetLogsRequest : PagedRequest
{
    public string? Level { get; set; }

    public string? Category { get; set; }

    public string? UserId { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public string? Search { get; set; }
}
