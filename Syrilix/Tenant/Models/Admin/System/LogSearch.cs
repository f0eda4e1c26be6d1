/*
 * Paged log search whose filters are all optional: level, category, user id, a DateFrom to DateTo
 * range and free text.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Admin.System;

public class SearchLogRequest : PagedRequest
{
    public string? Level { get; set; }
    public string? Category { get; set; }
    public string? UserId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public string? SearchText { get; set; }
}
