/*
 * Request and response for a MercadoPago checkout preference. The request carries an amount, payer
 * email, optional line items, back URLs and a notification URL. The response returns the
 * preference id together with the live and sandbox init points.
 */
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Payment;

public class SaveMercadoPagoPreferenceRequest
{
    public decimal Amount { get; set; }
    public string? Description { get; set; }
    public string? ExternalReference { get; set; }
    public string? PayerEmail { get; set; }
    /// <summary>
    /// Nullable, so a request may carry only Amount and no item list.
    /// </summary>
    public List<MercadoPagoPreferenceItem>? Items { get; set; }
    
    public string? BackUrlSuccess { get; set; }
    public string? BackUrlFailure { get; set; }
    public string? BackUrlPending { get; set; }
    public string? NotificationUrl { get; set; }
}

public class MercadoPagoPreferenceItem
{
    public string? Title { get; set; }
    public decimal UnitPrice { get; set; }
    public int Quantity { get; set; }
}

public class SaveMercadoPagoPreferenceResponse
{
    public bool Success { get; set; }
    public string? PreferenceId { get; set; }
    /// <summary>
    /// The live and sandbox init points are returned side by side, so the caller must choose
    /// between them.
    /// </summary>
    public string? InitPoint { get; set; }
    public string? SandboxInitPoint { get; set; }
    public string? ErrorMessage { get; set; }
}
