/*
 * Identifies the sale order to delete.
 */
namespace Syrilix.ERP.Models.Sales.Order;

public class DeleteSaleOrderRequest
{
    public Guid SaleOrderId { get; set; }
}
