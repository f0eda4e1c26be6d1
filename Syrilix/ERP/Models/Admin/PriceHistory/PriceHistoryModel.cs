/*
 * One price change for a product: the new price and when it changed, with the month number, the
 * year text and the month name held as separate fields.
 */
namespace Syrilix.ERP.Models.Admin.PriceHistory;
public class PriceHistoryModel
{
    public Guid ProductId { get; set; }
    public string Name { get; set; } = string.Empty;
    public decimal? NewPrice { get; set; }
    public DateTime UpdateDt { get; set; }
    public int MontValue { get; set; }
    public string MontYear { get; set; } = string.Empty;
    public string MontName { get; set; } = string.Empty;
}
