/*
 * One product's stock valuation row: its stock levels, unit cost and sale price, the resulting
 * cost and sale valuations, the potential profit, and flags for low and out-of-stock levels. Every
 * value arrives already computed, and nothing here derives the valuations from stock and price.
 */
namespace Syrilix.ERP.Models.Admin.Product;
public class StockValuationItemDto
{
    public Guid ProductId { get; init; }
    public int ProductCode { get; init; }
    public string Barcode { get; init; } = string.Empty;
    public string Name { get; init; } = string.Empty;
    public string CategoryName { get; init; } = string.Empty;
    public string MarkName { get; init; } = string.Empty;
    public string UnitName { get; init; } = string.Empty;
    public bool Active { get; init; }
    public decimal Stock { get; init; }
    public decimal MinimumStock { get; init; }
    public decimal CostPrice { get; init; }
    public decimal Price { get; init; }
    public decimal CostValuation { get; init; }
    public decimal SaleValuation { get; init; }
    public decimal PotentialProfit { get; init; }
    public bool IsLowStock { get; init; }
    public bool IsOutOfStockOrNegative { get; init; }
}
