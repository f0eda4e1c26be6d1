namespace Syrilix.Tenant.Models.Billing;

/// <summary>
/// Success defaults to false, so a response that is never filled in reads as a failure.
/// </summary>
public class CheckoutResponse
{
    public bool Success { get; set; }

    /// <summary>URL to redirect the tenant user to for payment authorisation.</summary>
    public string? CheckoutUrl { get; set; }

    /// <summary>External subscription ID returned by the payment gateway.</summary>
    public string? ExternalSubscriptionId { get; set; }

    public string? Status { get; set; }
    public string? ErrorMessage { get; set; }
}
