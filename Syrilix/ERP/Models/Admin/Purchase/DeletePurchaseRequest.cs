/*
 * Carries only the identifier of the purchase to be deleted.
 */
namespace Syrilix.ERP.Models.Admin.Purchase;

public class DeletePurchaseRequest
{
    public Guid PurchaseId { get; set; }
}
