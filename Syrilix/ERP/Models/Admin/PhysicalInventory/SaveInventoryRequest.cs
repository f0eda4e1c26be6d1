/*
 * Carries a physical inventory's header, status and counted lines for saving, along with the
 * RowVersion value the caller holds.
 */
namespace Syrilix.ERP.Models.Admin.PhysicalInventory;
public class SaveInventoryRequest
{
    public Guid? InventoryId { get; set; }
    public Guid WarehouseId { get; set; }
    public DateTime InventoryDate { get; set; }
    public string InventoryNumber { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public List<InventoryItem> Items { get; set; } = [];
    public uint RowVersion { get; set; }
}
