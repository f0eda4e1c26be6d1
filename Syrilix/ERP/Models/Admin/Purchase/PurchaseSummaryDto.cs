using System;
namespace Syrilix.ERP.Models.Admin.Purchase;
public class PurchaseSummaryDto
{
    public Guid PurchaseId { get; init; }
    public string Type { get; init; } = string.Empty;
    public int PointOfSale { get; init; }
    public string InvoiceNumber { get; init; } = string.Empty;
    public DateTime? InvoiceDt { get; init; }
    public Guid ProviderId { get; init; }
    public string ProviderName { get; init; } = string.Empty;
    public decimal Total { get; init; }
    public decimal PendingAmount { get; init; }
    /// <summary>
    /// PaymentStatus is a plain int, while StatusCode is a string that defaults to "Confirmed".
    /// </summary>
    public int PaymentStatus { get; init; }
    public string StatusCode { get; init; } = "Confirmed";
}
/// <summary>
/// Aggregates over the filtered purchases. Per the field notes, annulled documents are left out of
/// the net total.
/// </summary>
public class PurchaseFilterSummaryDto
{
    /// <summary>Suma total neta agrupada de los comprobantes confirmados (excluye anulados).</summary>
    public decimal TotalPurchasesNet { get; init; }
    /// <summary>Suma total del dinero que ya fue pagado y vinculado a los comprobantes filtrados.</summary>
    public decimal TotalPaidAmount { get; init; }
    /// <summary>Dinero global pendiente de pago (Deuda) de las facturas filtradas.</summary>
    public decimal TotalPendingDebt { get; init; }
    /// <summary>Cantidad de facturas integradas en esta consulta.</summary>
    public int ConfirmedDocumentsCount { get; init; }
}
