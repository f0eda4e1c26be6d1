/*
 * List row for a delivery note with the client name and total. SaleId and SaleNumber are nullable,
 * so a note may have no linked sale.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class DeliveryNoteSummaryDto
{
    public Guid DeliveryNoteId { get; init; }
    public string DeliveryNoteNumber { get; init; } = string.Empty;
    public DateTime DeliveryDate { get; init; }
    public Guid ClientId { get; init; }
    public string ClientName { get; init; } = string.Empty;
    public decimal Total { get; init; }
    public string? Notes { get; init; }
    public Guid? SaleId { get; init; }
    public string? SaleNumber { get; init; }
}
