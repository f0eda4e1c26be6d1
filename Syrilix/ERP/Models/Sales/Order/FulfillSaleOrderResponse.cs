/*
 * Returns an entity id and a document number, which is an empty string if never set.
 */
namespace Syrilix.ERP.Models.Sales.Order;

public class FulfillSaleOrderResponse
{
    public Guid EntityId { get; set; }
    public string DocumentNumber { get; set; } = string.Empty;
}
