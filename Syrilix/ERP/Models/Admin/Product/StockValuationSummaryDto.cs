/*
 * Aggregate figures for a stock valuation: the SKU count, total units, cost and sale valuations,
 * potential profit, and counts of low-stock and out-of-stock products.
 */
namespace Syrilix.ERP.Models.Admin.Product;
public class StockValuationSummaryDto
{
    public int TotalSkus { get; init; }
    public decimal TotalUnitsInStock { get; init; }
    public decimal TotalCostValuation { get; init; }
    public decimal TotalSaleValuation { get; init; }
    public decimal TotalPotentialProfit { get; init; }
    public int LowStockCount { get; init; }
    public int OutOfStockOrNegativeCount { get; init; }
}
