namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Init-only filters, so a request cannot be changed after construction. The offset defaults to
/// -180, unlike GetProductDetailComparisonRequest, which has no default.
/// </summary>
public class GetProductComparisonRequest
{
    /// <summary>
    /// Optional start date filter (UTC). Filters on underlying transactions.
    /// </summary>
    public DateTime? StartDate { get; init; }

    /// <summary>
    /// Optional end date filter (UTC). Filters on underlying transactions.
    /// </summary>
    public DateTime? EndDate { get; init; }

    /// <summary>
    /// Timezone offset in minutes. Defaults to -180 (Argentina GMT-3).
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; init; } = -180;

    /// <summary>
    /// Optional document type filter to restrict reports to Invoices (1) or POS Tickets (2). If null, includes both.
    /// </summary>
    public Int32? DocType { get; init; }

    /// <summary>
    /// Both filters are optional and stay null unless supplied.
    /// </summary>
    public Guid? CompanyId { get; init; }
    public Guid? ProductId { get; init; }
}
