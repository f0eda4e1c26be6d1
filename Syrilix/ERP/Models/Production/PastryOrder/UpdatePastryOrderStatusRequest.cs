namespace Syrilix.ERP.Models.Production.PastryOrder;

/// <summary>
/// Request to update pastry order status.
/// </summary>
public class UpdatePastryOrderStatusRequest
{
    /// <summary>
    /// Unique identifier of the pastry order to update.
    /// </summary>
    public Guid OrderId { get; set; }

    /// <summary>
    /// The new status code.
    /// </summary>
    public string StatusCode { get; set; } = string.Empty;
}
