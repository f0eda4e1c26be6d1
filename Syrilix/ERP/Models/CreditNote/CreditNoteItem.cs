/*
 * Summarizes a credit note for listing: its number, date, client, the original document's type and
 * number, an optional reason and CAE, and the total, with no product lines.
 */
namespace Syrilix.ERP.Models.CreditNote;

public class CreditNoteItem
{
    public Guid CreditNoteId { get; set; }
    public string CreditNoteNumber { get; set; } = string.Empty;
    public DateTime CreditNoteDt { get; set; }
    public string ClientName { get; set; } = string.Empty;
    public string OriginalDocumentType { get; set; } = string.Empty;
    public string OriginalDocumentNumber { get; set; } = string.Empty;
    public string? Reason { get; set; }
    public string? CAE { get; set; }
    public decimal Total { get; set; }
}
