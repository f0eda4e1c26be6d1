using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Production.ProductionOrder;

/// <summary>
/// Request for searching production orders with filter and pagination capabilities.
/// </summary>
public class SearchProductionOrderRequest : PagedRequest
{
    /// <summary>
    /// Filter by production order number.
    /// </summary>
    public string? OrderNumber { get; init; }

    /// <summary>
    /// Filter by production order status code.
    /// </summary>
    public string? StatusCode { get; init; }

    /// <summary>
    /// Filter by production date started from.
    /// </summary>
    public DateTime? FromDate { get; init; }

    /// <summary>
    /// Filter by production date up to.
    /// </summary>
    public DateTime? ToDate { get; init; }
}

/// <summary>
/// Summary result for a production order.
/// </summary>
public class ProductionOrderSummaryDto
{
    /// <summary>
    /// The unique identifier of the production order.
    /// </summary>
    public Guid OrderId { get; init; }

    /// <summary>
    /// The unique business number of the production order.
    /// </summary>
    public string OrderNumber { get; init; } = string.Empty;

    /// <summary>
    /// The name of the product being manufactured.
    /// </summary>
    public string ProductName { get; init; } = string.Empty;

    /// <summary>
    /// The quantity to produce.
    /// </summary>
    public decimal Quantity { get; init; }

    /// <summary>
    /// The item measurement unit.
    /// </summary>
    public string Unit { get; set; } = string.Empty;

    /// <summary>
    /// The order status code.
    /// </summary>
    public string StatusCode { get; init; } = string.Empty;

    /// <summary>
    /// The order creation date.
    /// </summary>
    public DateTime OrderDate { get; init; }

    /// <summary>
    /// The scheduled date.
    /// </summary>
    public DateTime? ScheduledDate { get; init; }
}
