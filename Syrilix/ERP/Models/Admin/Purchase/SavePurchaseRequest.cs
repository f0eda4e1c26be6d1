/*
 * Carries the purchase data sent for saving: header identifiers, invoice numbering, tax amounts
 * and product lines.
 */
using Syrilix.Shared.AFIP.DTOs;

namespace Syrilix.ERP.Models.Admin.Purchase;

public class SavePurchaseRequest
{
    /// <summary>
    /// Nullable, unlike the read response's identifier, so a request may carry no purchase
    /// identifier at all.
    /// </summary>
    public Guid? PurchaseId { get; set; }
    public InvoiceASubtype InvoiceASubtype { get; set; }
    public Guid? ProviderId { get; set; }
    /// <summary>
    /// IvaId is nullable here but a plain int in the read response.
    /// </summary>
    public int? IvaId { get; set; }
    public Guid WarehouseId { get; set; }
    public string Type { get; set; } = string.Empty;
    public string InvoiceNumber { get; set; } = string.Empty;
    public string PointOfSale { get; set; } = string.Empty;
    /// <summary>
    /// Status defaults to Confirmed when the sender omits it.
    /// </summary>
    public string StatusCode { get; set; } = "Confirmed";
    public decimal? ImpNoGrabados { get; set; }
    public decimal? PerceptionIB { get; set; }
    public decimal? PerceptionIVA { get; set; }
    public decimal? PerceptionGains { get; set; }
    public decimal? WithholdingIvaAmount { get; set; }
    public decimal? WithholdingGainsAmount { get; set; }
    public decimal? ExemptAmount { get; set; }
    /// <summary>
    /// Neto, Total and IvaTotal are non-nullable, so an unset value arrives as zero rather than
    /// null.
    /// </summary>
    public decimal Neto { get; set; }
    public decimal Total { get; set; }
    public decimal IvaTotal { get; set; }
    public decimal? InternalTaxes { get; set; }
    public decimal? Iva210 { get; set; }
    public decimal? Iva105 { get; set; }
    public decimal? Iva270 { get; set; }
    public DateTime InvoiceDt { get; set; }
    public List<PurchaseProductModel> PurchaseProducts { get; set; } = [];
    public string? Notes { get; set; }
}
