/*
 * Returns the id of the affected entity together with its row version.
 */
namespace Syrilix.ERP.Models.Sales.Order;

public class DeleteSaleOrderResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
