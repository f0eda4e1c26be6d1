/*
 * Filter inputs for a per-client sales query.
 */
namespace Syrilix.ERP.Models.Analytics;

public class ClientSalesRequest
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    /// <summary>
    /// Defaults to zero, not the -180 used by several other request types here.
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; set; }
    public Int32? DocType { get; set; }
    public Guid? CompanyId { get; set; }
    public Int32 TopCount { get; set; } = 10;
}
