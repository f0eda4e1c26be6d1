/*
 * Returns a price list's details: its default flag, a validity window with an optional end date,
 * its row version, and LastUpdate held as text rather than as a date.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class GetPriceListResponse
{
    public Guid PriceListId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsDefault { get; set; }
    public DateTime ValidFrom { get; set; }
    public DateTime? ValidUntil { get; set; }
    public bool Active { get; set; }
    public uint RowVersion { get; set; }
    public string LastUpdate { get; set; }
}
