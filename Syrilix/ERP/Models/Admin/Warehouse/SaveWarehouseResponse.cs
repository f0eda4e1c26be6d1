/*
 * Returns the saved warehouse's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.Warehouse;
public class SaveWarehouseResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
