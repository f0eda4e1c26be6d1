/*
 * Names the warehouse whose per-product stock levels are requested.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseStock;

public class GetWarehouseStockRequest
{
    public Guid WarehouseId { get; set; }
}
