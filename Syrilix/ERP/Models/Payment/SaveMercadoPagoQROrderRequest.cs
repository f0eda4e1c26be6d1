/*
 * Request and response for a MercadoPago in-store QR order. The request holds a total amount and
 * optional items, and the response returns the QR data and the in-store order id.
 */
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Payment;

public class SaveMercadoPagoQROrderRequest
{
    public string? ExternalReference { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? NotificationUrl { get; set; }
    public decimal TotalAmount { get; set; }
    public List<MercadoPagoQRItem>? Items { get; set; }
}

public class MercadoPagoQRItem
{
    public string? SkuNumber { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// Category and UnitMeasure default to "marketplace" and "unit" unless the caller sets them.
    /// </summary>
    public string? Category { get; set; } = "marketplace";
    public decimal UnitPrice { get; set; }
    public decimal Quantity { get; set; }
    public string? UnitMeasure { get; set; } = "unit";
    /// <summary>
    /// A settable value, not computed from UnitPrice × Quantity, so the caller must keep the two in
    /// agreement.
    /// </summary>
    public decimal TotalAmount { get; set; }
}

public class SaveMercadoPagoQROrderResponse
{
    public bool Success { get; set; }
    public string? QrData { get; set; }
    public string? InStoreOrderId { get; set; }
    public string? ErrorMessage { get; set; }
}
