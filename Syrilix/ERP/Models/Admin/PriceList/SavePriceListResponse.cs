/*
 * Returns the saved price list's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class SavePriceListResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
