/*
 * One product row with its name, current stock and minimum stock for a warehouse.
 */
namespace Syrilix.ERP.Models.Admin.PhysicalInventory;
public class WarehouseStockForInventoryResponse
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public decimal Stock { get; set; }
    public decimal MinimumStock { get; set; }
}
