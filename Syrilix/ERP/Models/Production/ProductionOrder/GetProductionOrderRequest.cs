/*
 * Names the single production order to fetch by its id.
 */
namespace Syrilix.ERP.Models.Production.ProductionOrder;

public class GetProductionOrderRequest
{
    public Guid OrderId { get; set; }
}
