namespace Syrilix.ERP.Models.Pricing;

/// <summary>
/// Request to calculate effective prices of multiple products.
/// </summary>
public class GetEffectivePricesRequest
{
    /// <summary>
    /// The list of product identifiers.
    /// </summary>
    public List<Guid> ProductIds { get; set; } = null!;

    /// <summary>
    /// The client identifier (for client-specific pricing).
    /// </summary>
    public Guid? ClientId { get; set; }
}
