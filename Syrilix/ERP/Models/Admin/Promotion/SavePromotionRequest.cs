/*
 * Input for saving a promotion. Its defaults describe a new promotion that starts today, is
 * active, uses the percentage type, targets a product, and runs on both channels.
 */
using System;
using Syrilix.Shared.Entities;
namespace Syrilix.ERP.Models.Admin.Promotion;
public class SavePromotionRequest
{
    public Guid? PromotionId { get; set; }
    public string? Name { get; set; }
    public Guid? ProductId { get; set; }
    public Guid? CategoryId { get; set; }
    public Guid? MarkId { get; set; }
    /// <summary>
    /// DateTime.Today is read when the object is built, so the default start date has its time at
    /// midnight.
    /// </summary>
    public DateTime StartDate { get; set; } = DateTime.Today;
    public DateTime? EndDate { get; set; }
    public decimal DiscountPercent { get; set; }
    public bool Active { get; set; } = true;
    public PromotionType PromotionType { get; set; } = PromotionType.Percentage;
    public int? BuyQuantity { get; set; }
    public int? PayQuantity { get; set; }
    public PromotionTargetType TargetType { get; set; } = PromotionTargetType.Product;
    public string SalesChannel { get; set; } = "Both";
    public bool IsFlashSale { get; set; }
    public uint RowVersion { get; set; }
}
