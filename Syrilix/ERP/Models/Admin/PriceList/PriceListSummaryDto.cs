/*
 * A list row for a price list with its name, default flag, validity dates and active state, but no
 * row version.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class PriceListSummaryDto
{
    public Guid PriceListId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsDefault { get; set; }
    public DateTime ValidFrom { get; set; }
    public DateTime? ValidUntil { get; set; }
    public bool Active { get; set; }
}
