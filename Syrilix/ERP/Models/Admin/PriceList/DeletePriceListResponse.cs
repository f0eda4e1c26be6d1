/*
 * Returns the deleted price list's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class DeletePriceListResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
