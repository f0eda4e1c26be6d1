/*
 * Identifies the warehouse to delete and carries its row version value.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Warehouse;

public class DeleteWarehouseRequest
{
    public Guid WarehouseId { get; set; }
    public uint RowVersion { get; set; }
}
