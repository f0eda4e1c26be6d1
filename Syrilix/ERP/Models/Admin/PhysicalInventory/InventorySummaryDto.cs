/*
 * A read-only list row for a physical inventory that pairs the warehouse identifier with its name
 * and carries the status as a code string.
 */
namespace Syrilix.ERP.Models.Admin.PhysicalInventory;
public class InventorySummaryDto
{
    public Guid InventoryId { get; init; }
    public string InventoryNumber { get; init; } = string.Empty;
    public Guid WarehouseId { get; init; }
    public string WarehouseName { get; init; } = string.Empty;
    public DateTime InventoryDate { get; init; }
    public string StatusCode { get; init; } = string.Empty;
}
