/*
 * One counted line of a physical inventory: the product and lot, the system and physical
 * quantities, their difference, an expiry date and notes.
 */
namespace Syrilix.ERP.Models.Admin.PhysicalInventory;
public class InventoryItem
{
    public string Lot { get; set; } = string.Empty;
    public Guid ProductId { get; set; }
    public decimal SystemStock { get; set; }
    public decimal PhysicalStock { get; set; }
    /// <summary>
    /// Set by whoever builds the item; nothing here derives it from the two stock values.
    /// </summary>
    public decimal Difference { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string Notes { get; set; } = string.Empty;
    public int Seq { get; set; }
}
