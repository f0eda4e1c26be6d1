/*
 * Describes one stock movement row in search results, with product, warehouse, unit and user
 * details next to the quantity and the balances before and after it.
 */
namespace Syrilix.ERP.Models.Stock;

public record SearchStockMovementResponse
{
    public Guid StockMovementId { get; init; }
    /// <summary>
    /// Timestamp, UnitName and UserName use set instead of init, so they can be filled in after the
    /// object is created.
    /// </summary>
    public DateTime Timestamp { get; set; }
    public Guid ProductId { get; init; }
    public int ProductCode { get; init; }
    public string ProductName { get; init; } = string.Empty;
    public string Barcode { get; init; } = string.Empty;
    public Guid WarehouseId { get; init; }
    public string WarehouseName { get; init; } = string.Empty;
    public string MovementType { get; init; } = string.Empty;
    public string MovementTypeName { get; init; } = string.Empty;
    public decimal Quantity { get; init; }
    public decimal BalanceBefore { get; init; }
    public decimal BalanceAfter { get; init; }
    public Guid UnitId { get; init; }
    public string UnitName { get; set; }
    public Guid UserId { get; init; }
    public string UserName { get; set; }
    public string Reference { get; init; } = string.Empty;
    public string Observations { get; init; } = string.Empty;
}
