/*
 * A read-only grid row for one promotion. Its init-only properties are fixed when the row is
 * built, TargetDescription holds display text for the target, and IsExpired is derived on each
 * read.
 */
using System;
using Syrilix.Shared.Entities;
namespace Syrilix.ERP.Models.Admin.Promotion;
/// <summary>
/// <para><strong>Intención:</strong> Modelo de presentación liviano tabular para visualización grid de promociones de catálogo.</para>
/// </summary>
public class PromotionItem
{
    /// <summary>Identificador único del registro.</summary>
    public Guid Id { get; init; }
    /// <summary>Clave única para vinculación con Product/Category Price Overrides.</summary>
    public Guid PromotionId { get; init; }
    public string? Name { get; init; }
    public Guid? ProductId { get; init; }
    public string? ProductName { get; init; }
    public int? ProductCode { get; init; }
    public Guid? CategoryId { get; init; }
    public string? CategoryName { get; init; }
    public Guid? MarkId { get; init; }
    public string? MarkName { get; init; }
    public DateTime StartDate { get; init; }
    public DateTime? EndDate { get; init; }
    public decimal DiscountPercent { get; init; }
    public bool Active { get; init; }
    /// <summary>
    /// True only for an active promotion whose end date falls before today, compared by date alone.
    /// An inactive promotion, or one with no end date, is never expired. For example, an active
    /// promotion ending yesterday at 23:59 gives true, and one ending today gives false.
    /// </summary>
    public bool IsExpired => Active && EndDate.HasValue && EndDate.Value.Date < DateTime.Today;
    public PromotionType PromotionType { get; init; }
    public int? BuyQuantity { get; init; }
    public int? PayQuantity { get; init; }
    public string SalesChannel { get; init; } = "Both";
    public bool IsFlashSale { get; init; }
    public PromotionTargetType TargetType { get; init; } = PromotionTargetType.Product;
    public string TargetDescription { get; init; } = string.Empty;
}
