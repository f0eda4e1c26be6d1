/*
 * Returns the new order's id, its RowVersion and the assigned OrderNumber, which is empty by
 * default.
 */
namespace Syrilix.ERP.Models.Production.ProductionOrder;

public class CreateProductionOrderResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
    public string OrderNumber { get; set; } = string.Empty;
}
