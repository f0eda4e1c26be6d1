namespace Syrilix.Shared.Models.Payment;

/// <summary>
/// Response del alta de un pago recurrente. Cuando el flow requiere redirect (sin CardToken),
/// devuelve <see cref="CheckoutUrl"/> con la URL a abrir en popup.
/// </summary>
public class RecurringCheckoutResponse
{
    public bool Success { get; set; }
    public string Status { get; set; } = string.Empty;
    public string? ExternalSubscriptionId { get; set; }
    /// <summary>
    /// Set for the redirect flow without CardToken; check for null before opening it.
    /// </summary>
    public string? CheckoutUrl { get; set; }
    public string? ErrorMessage { get; set; }
}
