namespace Syrilix.ERP.Models.Analytics;

public class ProfitReportRequest
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// This offset has no default, so an unset value means 0 minutes.
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; set; }

    /// <summary>
    /// Optional document type filter. 1 = Invoices only. If null, includes both Invoices and POS Tickets.
    /// </summary>
    public Int32? DocType { get; set; }

    public Boolean ExcludeVarios { get; set; }
    public Guid? CompanyId { get; set; }
    public Guid? ProductId { get; set; }
}
