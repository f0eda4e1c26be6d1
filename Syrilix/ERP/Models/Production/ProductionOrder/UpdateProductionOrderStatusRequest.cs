namespace Syrilix.ERP.Models.Production.ProductionOrder;

/// <summary>
/// Request to explicitly update the status of a production order.
/// </summary>
public class UpdateProductionOrderStatusRequest
{
    /// <summary>
    /// The unique identifier of the production order.
    /// </summary>
    public Guid OrderId { get; set; }

    /// <summary>
    /// The target status code to transition to.
    /// </summary>
    public string? NewStatusCode { get; set; }

    /// <summary>
    /// The user executing the status change.
    /// </summary>
    public Guid UserId { get; set; }

    /// <summary>
    /// Transition notes or rejection reasons.
    /// </summary>
    public string? Notes { get; set; }
}

/// <summary>
/// Result response for the production order update status operation.
/// </summary>
public class UpdateProductionOrderStatusResponse
{
    /// <summary>
    /// The identifier of the updated production order.
    /// </summary>
    public Guid EntityId { get; set; }

    /// <summary>
    /// Concurrency version control of the updated record.
    /// </summary>
    public uint RowVersion { get; set; }
}
