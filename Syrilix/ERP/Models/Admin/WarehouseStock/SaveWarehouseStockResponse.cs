/*
 * Returns an entity identifier and a row version value after saving.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseStock;

public class SaveWarehouseStockResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
