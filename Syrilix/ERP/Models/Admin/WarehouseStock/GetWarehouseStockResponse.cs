/*
 * Stock lines of one warehouse. Items starts as an empty list rather than null.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseStock;

public class GetWarehouseStockResponse
{
    public Guid WarehouseId { get; set; }
    public string WarehouseName { get; set; } = string.Empty;
    public List<WarehouseStockItemModel> Items { get; set; } = new();
}
