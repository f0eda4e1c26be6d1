namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Input for the aging report. Only TimezoneOffsetMinutes has a default; every other filter starts
/// null, or at its zero value for Scope, until the caller sets it.
/// </summary>
public class AgingReportRequest
{
    /// <summary>
    /// Optional start date, which sets the beginning of the reporting period and lifts the Smart Global Portfolio limits.
    /// </summary>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// The cutoff date to calculate aging balances. Defaults to today if null. Cannot be beyond the present day.
    /// </summary>
    public DateTime? AsOfDate { get; set; }

    /// <summary>
    /// Optional text search for customer/client name.
    /// </summary>
    public string? SearchTerm { get; set; }

    /// <summary>
    /// Account aging filter scope: Both, CustomersOnly, or SuppliersOnly.
    /// </summary>
    public AgingAccountScope Scope { get; set; }
    /// <summary>
    /// Optional; it stays null unless the caller supplies a company.
    /// </summary>
    public Guid? CompanyId { get; set; }

    /// <summary>
    /// Timezone offset in minutes. Defaults to -180 (Argentina GMT-3).
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; set; } = -180;
}
