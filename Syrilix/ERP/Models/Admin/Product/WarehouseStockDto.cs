/*
 * One warehouse's stock settings for a product: a main-warehouse flag, minimum and maximum levels,
 * and the current stock.
 */
namespace Syrilix.ERP.Models.Admin.Product;
public class WarehouseStockDto
{
    public Guid WarehouseId { get; set; }
    public string Name { get; set; }
    public bool IsMain { get; set; }
    public decimal MinStock { get; set; }
    public decimal MaxStock { get; set; }
    public decimal CurrentStock { get; set; }
}
