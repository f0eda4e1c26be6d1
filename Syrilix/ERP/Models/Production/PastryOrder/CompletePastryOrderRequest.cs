namespace Syrilix.ERP.Models.Production.PastryOrder;

/// <summary>
/// Request to complete a pastry order and produce it into stock.
/// </summary>
public class CompletePastryOrderRequest
{
    /// <summary>
    /// The unique identifier of the pastry order to complete.
    /// </summary>
    public Guid OrderId { get; set; }

    /// <summary>
    /// Optional lot number for the production output (FEFO/FIFO traceability).
    /// </summary>
    public string? LotNumber { get; set; }

    /// <summary>
    /// Optional notes for the completion.
    /// </summary>
    public string? Notes { get; set; }
    
    /// <summary>
    /// Optional material consumption overrides. Allows user to specify exact required quantities 
    /// consumed if they differ from the formula standard.
    /// Key: ProductId, Value: Consumed Quantity.
    /// </summary>
    public Dictionary<Guid, decimal> ConsumedMaterials { get; set; } = [];

    /// <summary>
    /// The payment amount received at the time of completion.
    /// </summary>
    public decimal PaymentAmount { get; set; }

    /// <summary>
    /// The session payment way identifier.
    /// </summary>
    public Guid? PaymentWayId { get; set; }
}
