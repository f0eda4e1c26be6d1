/*
 * Sets a new status code on one sale order.
 */
namespace Syrilix.ERP.Models.Sales.Order;
public class UpdateSaleOrderStatusRequest
{
    public Guid SaleOrderId { get; set; }
    public string StatusCode { get; set; }
}
