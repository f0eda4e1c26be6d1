namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Every total is recomputed from Products on each read, so the totals always follow the current
/// list. Each read costs a full pass, and GlobalMarginPercent takes two more through its operands.
/// </summary>
public class GetProductComparisonResponse
{
    /// <summary>
    /// Total amount invested in purchases.
    /// </summary>
    public decimal TotalPurchasedAmount => Products.Sum(p => p.TotalCostAmount);

    /// <summary>
    /// Total amount collected from sales.
    /// </summary>
    public decimal TotalSoldAmount => Products.Sum(p => p.TotalRevenueAmount);

    /// <summary>
    /// Total profit amount earned across all products.
    /// </summary>
    public decimal TotalProfitAmount => Products.Sum(p => p.ProfitAmount);

    /// <summary>
    /// Global profit margin percentage (0.00 to 100.00).
    /// </summary>
    public decimal GlobalMarginPercent => TotalSoldAmount > 0 ? (TotalProfitAmount / TotalSoldAmount) * 100 : 0;

    /// <summary>
    /// The reference is init-only, but the list stays mutable, and the computed totals change with
    /// it.
    /// </summary>
    public List<ProductComparisonItem> Products { get; init; } = [];

    /// <summary>
    /// ProfitMargin is a fraction, not a percentage. Revenue 200 and cost 150 give 0.25 here, while
    /// GlobalMarginPercent would give 25. The averages return 0 when their quantity is not
    /// positive. Barcode is the only settable member, so it can be filled in after creation.
    /// </summary>
    public class ProductComparisonItem
    {
        public Guid ProductId { get; init; }
        /// <summary>
        /// Product internal code.
        /// </summary>
        public string? ProductCode { get; init; }

        /// <summary>
        /// Product name description.
        /// </summary>
        public string? ProductName { get; init; }

        /// <summary>
        /// Product barcode.
        /// </summary>
        public string Barcode { get; set; } = String.Empty;

        /// <summary>
        /// Quantity purchased within the period.
        /// </summary>
        public decimal QuantityPurchased { get; init; }

        /// <summary>
        /// Total monetary cost spent on the quantity purchased.
        /// </summary>
        public decimal TotalCostAmount { get; init; }

        /// <summary>
        /// Average unit cost price (total cost / quantity purchased).
        /// </summary>
        public decimal AverageCostPrice => QuantityPurchased > 0 ? TotalCostAmount / QuantityPurchased : 0;

        /// <summary>
        /// Quantity sold within the period.
        /// </summary>
        public decimal QuantitySold { get; init; }

        /// <summary>
        /// Total monetary revenue generated from the quantity sold.
        /// </summary>
        public decimal TotalRevenueAmount { get; init; }

        /// <summary>
        /// Average unit sale price (total revenue / quantity sold).
        /// </summary>
        public decimal AverageSalePrice => QuantitySold > 0 ? TotalRevenueAmount / QuantitySold : 0;

        /// <summary>
        /// Absolute profit amount (Total Revenue - Total Cost).
        /// </summary>
        public decimal ProfitAmount => TotalRevenueAmount - TotalCostAmount;

        /// <summary>
        /// Profit margin percentage calculated as ProfitAmount / TotalRevenueAmount.
        /// </summary>
        public decimal ProfitMargin => TotalRevenueAmount > 0 ? (TotalRevenueAmount - TotalCostAmount) / TotalRevenueAmount : 0;
    }
}
