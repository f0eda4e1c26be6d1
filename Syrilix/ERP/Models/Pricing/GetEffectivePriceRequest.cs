namespace Syrilix.ERP.Models.Pricing;

/// <summary>
/// Request to calculate the effective price of a single product.
/// </summary>
public class GetEffectivePriceRequest
{
    /// <summary>
    /// The product identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The client identifier (for client-specific pricing).
    /// </summary>
    public Guid? ClientId { get; set; }

    /// <summary>
    /// The quantity (for tiered pricing or promotion thresholds).
    /// Defaults to 1 to evaluate unit base prices.
    /// </summary>
    public decimal Quantity { get; set; } = 1;
}
