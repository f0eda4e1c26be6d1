/*
 * Names, by identifier, the single purchase whose details are requested.
 */
namespace Syrilix.ERP.Models.Admin.Purchase;

public class GetPurchaseRequest
{
    public Guid PurchaseId { get; set; }
}
