using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Paging members come from PagedRequest. Every filter here starts null, except the -180 minute
/// offset and the two flags, which default to false.
/// </summary>
public class GetPriceHistoryReportRequest : PagedRequest
{
    /// <summary>
    /// Start date and time for the report period.
    /// </summary>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// End date and time for the report period.
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Optional category filter.
    /// </summary>
    public Guid? CategoryId { get; set; }

    /// <summary>
    /// Optional brand/mark filter.
    /// </summary>
    public Guid? MarkId { get; set; }

    /// <summary>
    /// Optional specific product filter.
    /// </summary>
    public Guid? ProductId { get; set; }

    /// <summary>
    /// Optional search string for code, name, category, or brand.
    /// </summary>
    public string? SearchTerm { get; set; }

    /// <summary>
    /// Timezone offset in minutes. Defaults to -180 (Argentina GMT-3).
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; set; } = -180;

    public bool IncludeBarcode { get; set; }

    public Guid? CompanyId { get; set; }
    public bool ExportAll { get; set; }
}
