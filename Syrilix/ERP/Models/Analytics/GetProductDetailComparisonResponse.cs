/*
 * Per-period purchase and sale figures for one product, held in the History list.
 */
namespace Syrilix.ERP.Models.Analytics;

public class GetProductDetailComparisonResponse
{
    /// <summary>
    /// Init-only and empty by default, so the list reference is fixed after construction but items
    /// can still be added.
    /// </summary>
    public List<PeriodComparisonItem> History { get; init; } = new();

    public class PeriodComparisonItem
    {
        public string? PeriodLabel { get; init; }
        public DateTime Date { get; init; }
        public decimal QuantityPurchased { get; init; }
        public decimal AverageCostPrice { get; init; }
        public decimal QuantitySold { get; init; }
        public decimal AverageSalePrice { get; init; }
        public decimal AverageDiscountPercent { get; init; }
        public decimal AverageListPrice { get; init; }
    }
}
