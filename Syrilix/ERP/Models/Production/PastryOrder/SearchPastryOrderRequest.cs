using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Production.PastryOrder;

/// <summary>
/// Request for searching pastry orders with filter and pagination capabilities.
/// </summary>
public class SearchPastryOrderRequest : PagedRequest
{
    /// <summary>
    /// Filter by pastry order number.
    /// </summary>
    public string? OrderNumber { get; set; }

    /// <summary>
    /// Filter by pastry order status code.
    /// </summary>
    public string? StatusCode { get; set; }

    /// <summary>
    /// Filter by scheduled date from.
    /// </summary>
    public DateTime? FromDate { get; set; }

    /// <summary>
    /// Filter by scheduled date to.
    /// </summary>
    public DateTime? ToDate { get; set; }
}
