/*
 * Reports the actual minutes spent on one operation of an order, with optional notes.
 */
namespace Syrilix.ERP.Models.Production.ProductionOrder;

public class CompleteProductionOrderOperationRequest
{
    public Guid OrderId { get; set; }
    public Guid OperationId { get; set; }
    public decimal ActualDurationMinutes { get; set; }
    public string? Notes { get; set; }
}
