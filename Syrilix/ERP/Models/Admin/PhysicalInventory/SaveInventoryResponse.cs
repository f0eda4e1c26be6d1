/*
 * Returns the saved inventory's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.PhysicalInventory;
public class SaveInventoryResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
