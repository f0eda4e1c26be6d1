/*
 * Paged search for promotions. It adds optional text, target, active, expiry, type and channel
 * filters to the paging fields inherited from PagedRequest.
 */
using System;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Models;
namespace Syrilix.ERP.Models.Admin.Promotion;
public class SearchPromotionRequest : PagedRequest
{
    public string? Term { get; set; }
    public PromotionTargetType? TargetType { get; set; }
    public Guid? ProductId { get; set; }
    public Guid? CategoryId { get; set; }
    public Guid? MarkId { get; set; }
    public bool? Active { get; set; }
    public bool? Expired { get; set; }
    public PromotionType? PromotionType { get; set; }
    public string? SalesChannel { get; set; }
}
