/*
 * Sends minimum and maximum stock settings for products in one warehouse.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseStock;

public class SaveWarehouseStockRequest
{
    public Guid WarehouseId { get; set; }
    public List<WarehouseStockItemConfig> Items { get; set; } = new();
}

/// <summary>
/// One product's limits; no stock quantity is carried here.
/// </summary>
public class WarehouseStockItemConfig
{
    public Guid ProductId { get; set; }
    public decimal MinimumStock { get; set; }
    public decimal MaximumStock { get; set; }
}
