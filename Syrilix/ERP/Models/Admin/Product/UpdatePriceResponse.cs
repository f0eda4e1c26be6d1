/*
 * Returns the repriced product's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.Product;
public class UpdatePriceResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
