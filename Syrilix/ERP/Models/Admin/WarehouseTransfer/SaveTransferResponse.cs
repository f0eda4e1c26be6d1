/*
 * Returns the saved transfer's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseTransfer;

public class SaveTransferResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
