namespace Syrilix.ERP.Models.Production.ProductionOrder;

/// <summary>
/// Request to start a production order operation.
/// </summary>
public class StartProductionOrderOperationRequest
{
    /// <summary>
    /// The unique identifier of the production order.
    /// </summary>
    public Guid OrderId { get; set; }

    /// <summary>
    /// The unique identifier of the operation to start.
    /// </summary>
    public Guid OperationId { get; set; }

    /// <summary>
    /// The user identifier responsible for the order.
    /// </summary>
    public Guid? UserId { get; set; }

    /// <summary>
    /// Order observations.
    /// </summary>
    public string? Notes { get; set; }
}
