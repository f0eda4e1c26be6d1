/*
 * Search filter and result row for listing routings. The request adds a term, a product and an
 * inactive filter to the inherited paging fields. Each row carries an operation count and totals
 * instead of the operations.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Manufacturing.Routing;

public class SearchRoutingRequest : PagedRequest
{
    public string? Term { get; set; }
    public Guid? OutputProductId { get; set; }
    public bool? Inactive { get; set; }
}

public class RoutingItem
{
    public Guid Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public Guid? OutputProductId { get; set; }
    public string? OutputProductName { get; set; }
    public int Version { get; set; }
    /// <summary>
    /// Unlike GetRoutingResponse, where the totals are computed from the operations, the count and
    /// the two totals here are settable values.
    /// </summary>
    public int OperationsCount { get; set; }
    public decimal TotalEstimatedTimeMinutes { get; set; }
    public decimal TotalEstimatedCostPerUnit { get; set; }
    public bool Inactive { get; set; }
    public DateTime CreatedAt { get; set; }
}
