namespace Syrilix.Shared.Models.Payment;

/// <summary>
/// Estado actual de una suscripción en MercadoPago — devuelto por GetSubscriptionStatus.
/// </summary>
public class GatewaySubscriptionStatus
{
    public string SubscriptionId { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// Nullable, so a missing next payment date stays null instead of DateTime.MinValue.
    /// </summary>
    public DateTime? NextPaymentDate { get; set; }
    public decimal Amount { get; set; }
    public string Currency { get; set; } = "ARS";
    public string? PayerEmail { get; set; }
    public string? ExternalReference { get; set; }
}
