/*
 * Requests a delivery note built from the given sale order.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class CreateDeliveryNoteFromSaleOrderRequest
{
    public Guid SaleOrderId { get; set; }
}
