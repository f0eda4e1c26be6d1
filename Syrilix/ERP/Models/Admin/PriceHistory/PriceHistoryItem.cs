/*
 * A per-product row giving the product's name and how many price updates it has.
 */
namespace Syrilix.ERP.Models.Admin.PriceHistory;
public class PriceHistoryItem
{
    public Guid ProductId { get; set; }
    public string Name { get; set; } = string.Empty;
    public int UpdateCount { get; set; }
}
