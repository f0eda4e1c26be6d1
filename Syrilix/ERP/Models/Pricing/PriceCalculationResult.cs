using Syrilix.Shared.Entities;

namespace Syrilix.ERP.Models.Pricing;

/// <summary>
/// Result of a price calculation.
/// </summary>
public class PriceCalculationResult
{
    /// <summary>
    /// The evaluated product identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The base price of the product before promotions or pricing tiers.
    /// </summary>
    public decimal BasePrice { get; set; }

    /// <summary>
    /// The final effective price evaluated (after promotions and special tiers).
    /// </summary>
    public decimal EffectivePrice { get; set; }

    /// <summary>
    /// The price source identifying how this effective price was calculated.
    /// </summary>
    public PriceSource PriceSource { get; set; }
}


/// <summary>
/// Context for evaluating a promotion for a specific item in the sales order.
/// </summary>
public record PromotionItemEvaluationContext(
    Guid ProductId,
    decimal Quantity,
    decimal UnitPrice,
    bool IsPromo,
    PromotionType? PromotionType,
    decimal? DiscountPercent,
    int? BuyQuantity,
    int? PayQuantity,
    string PromotionName
);
