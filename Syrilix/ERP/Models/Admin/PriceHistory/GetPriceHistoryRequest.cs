/*
 * Holds the optional year-range and product filters for a price history lookup.
 */
namespace Syrilix.ERP.Models.Admin.PriceHistory;

public class GetPriceHistoryRequest
{
    public int? YearFrom { get; set; }
    public int? YearTo { get; set; }
    public Guid? ProductId { get; set; }
}
