/*
 * One product's current stock in a warehouse alongside its minimum and maximum limits.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseStock;

public class WarehouseStockItemModel
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public decimal Stock { get; set; }
    public decimal MinimumStock { get; set; }
    public decimal MaximumStock { get; set; }
}
