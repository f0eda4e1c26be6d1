/*
 * Returns the completed order's id, its RowVersion and the ActualCost.
 */
namespace Syrilix.ERP.Models.Production.ProductionOrder;

public class CompleteProductionOrderResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
    public decimal ActualCost { get; set; }
}
