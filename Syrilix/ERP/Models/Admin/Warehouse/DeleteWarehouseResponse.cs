/*
 * Returns the affected warehouse's identifier with a row version value.
 */
namespace Syrilix.ERP.Models.Admin.Warehouse;

public class DeleteWarehouseResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
