/*
 * Returns the saved product's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.Product;
public class SaveProductResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
