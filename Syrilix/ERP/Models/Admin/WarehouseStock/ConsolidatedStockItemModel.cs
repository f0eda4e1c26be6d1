namespace Syrilix.ERP.Models.Admin.WarehouseStock;

/// <summary>
/// Modelo consolidado de stock de un producto en todos los almacenes.
/// </summary>
public class ConsolidatedStockItemModel
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public string Sku { get; set; } = string.Empty;
    public string Barcode { get; set; } = string.Empty;
    /// <summary>
    /// Stored separately rather than computed from Breakdown, so the two can disagree if only one
    /// is filled.
    /// </summary>
    public decimal TotalStock { get; set; }
    /// <summary>
    /// Stock del producto en el almacén actual (el que está usando el usuario).
    /// </summary>
    public decimal CurrentWarehouseStock { get; set; }
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<WarehouseStockBreakdownModel> Breakdown { get; set; } = new();
}

public class WarehouseStockBreakdownModel
{
    public Guid WarehouseId { get; set; }
    public string WarehouseName { get; set; } = string.Empty;
    public bool IsMain { get; set; }
    public string LocationType { get; set; } = "Deposito";
    public decimal StockQuantity { get; set; }
    /// <summary>
    /// No rule here keeps MinimumStock at or below MaximumStock.
    /// </summary>
    public decimal MinimumStock { get; set; }
    public decimal MaximumStock { get; set; }
}
