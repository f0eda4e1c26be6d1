/*
 * Filters for purchase trends over an optional date range; Period defaults to TrendPeriod.Daily
 * and the offset to zero.
 */
namespace Syrilix.ERP.Models.Analytics;

public class PurchaseTrendsRequest
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public Int32 TimezoneOffsetMinutes { get; set; }
    public Guid? CompanyId { get; set; }
    public TrendPeriod Period { get; set; } = TrendPeriod.Daily;
}
