/*
 * Returns the deleted price list item's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class DeletePriceListItemResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
