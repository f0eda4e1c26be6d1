/*
 * Filters for listing one product's individual sales; TimezoneOffsetMinutes defaults to -180 and
 * CompanyId is optional.
 */
namespace Syrilix.ERP.Models.Analytics;

public class GetProductPriceAuditDetailRequest
{
    public Guid ProductId { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public Guid? CompanyId { get; set; }
    public Int32 TimezoneOffsetMinutes { get; set; } = -180;
}
