namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Input for the financial projection. The offset defaults to -180 minutes; StartDate, EndDate,
/// CompanyId and DocType all start null.
/// </summary>
public class FinancialProjectionRequest
{
    /// <summary>
    /// Optional start date to filter the P&L and historic trend timeline. If null, defaults to 2 months before EndDate.
    /// </summary>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// The target date representing the present day. Defaults to today's date in Argentina.
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Timezone offset in minutes. Defaults to -180 (Argentina GMT-3).
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; set; } = -180;
    /// <summary>
    /// Optional; it stays null unless the caller supplies a company.
    /// </summary>
    public Guid? CompanyId { get; set; }

    /// <summary>
    /// Optional document type filter. 1 = Invoices only. If null, includes both Invoices and POS Tickets.
    /// </summary>
    public Int32? DocType { get; set; }
}
