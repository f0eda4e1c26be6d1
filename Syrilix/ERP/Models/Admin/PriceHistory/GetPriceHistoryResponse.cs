/*
 * Wraps the price history entries returned; the list starts empty, not null.
 */
namespace Syrilix.ERP.Models.Admin.PriceHistory;
public class GetPriceHistoryResponse
{
    public List<PriceHistoryModel> PriceHistories { get; set; } = [];
}
