/*
 * Returns the deleted purchase's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.Purchase;

public class DeletePurchaseResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
