/*
 * Identifies the sale order to fetch by its id.
 */
namespace Syrilix.ERP.Models.Sales.Order;

public class GetSaleOrderRequest
{
    public Guid SaleOrderId { get; set; }
}
