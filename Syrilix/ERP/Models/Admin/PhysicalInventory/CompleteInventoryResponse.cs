/*
 * Reports the status text and the completion date once an inventory is completed.
 */
namespace Syrilix.ERP.Models.Admin.PhysicalInventory;
public class CompleteInventoryResponse
{
    public string Status { get; set; } = string.Empty;
    public DateTime CompletedDate { get; set; }
}
