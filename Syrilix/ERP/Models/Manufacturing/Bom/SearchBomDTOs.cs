/*
 * Search filter and result row for listing bills of materials. The request adds a free-text term
 * and optional product and inactive filters to the paging fields inherited from PagedRequest. Each
 * filter is nullable, so a request can leave it out. A result row carries summary costs and an
 * item count rather than the component lines themselves.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Manufacturing.Bom;

public class SearchBomRequest : PagedRequest
{
    public string? Term { get; set; }
    public Guid? OutputProductId { get; set; }
    /// <summary>
    /// A nullable bool, so a request can ask for active records, inactive records, or leave this
    /// filter out.
    /// </summary>
    public bool? Inactive { get; set; }
}

public class BomListItem
{
    public Guid Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public Guid OutputProductId { get; set; }
    public string OutputProductName { get; set; } = null!;
    public decimal OutputQuantity { get; set; }
    public string OutputUnit { get; set; } = null!;
    public int Version { get; set; }
    public decimal DirectCost { get; set; }
    public decimal TotalCost { get; set; }
    public decimal SuggestedPrice { get; set; }
    /// <summary>
    /// A count of component lines, given instead of the lines themselves.
    /// </summary>
    public int ItemsCount { get; set; }
    public bool Inactive { get; set; }
    public DateTime CreatedAt { get; set; }
}
