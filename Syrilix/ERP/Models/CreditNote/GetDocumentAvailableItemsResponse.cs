/*
 * Describes a source document that a credit note can be issued against. It carries the header
 * data, the credit-note status and the lines, and each line holds its original, already returned
 * and still available quantities, with price, IVA and exempt data.
 */
namespace Syrilix.ERP.Models.CreditNote;

public class GetDocumentAvailableItemsResponse
{
    public string DocumentNumber { get; set; } = string.Empty;
    public string? InvoiceType { get; set; }
    public Guid ClientId { get; set; }
    public string? ClientName { get; set; }
    public string? DocNumber { get; set; }
    public int PointOfSale { get; set; }
    public DateTime DocumentDt { get; set; }
    public decimal Total { get; set; }
    /// <summary>
    /// Qualified in full because, inside this class, the bare name CreditNoteStatus would resolve
    /// to this string property instead of the type holding the None constant; a new response starts
    /// as None.
    /// </summary>
    public string CreditNoteStatus { get; set; } = Syrilix.ERP.Models.CreditNote.CreditNoteStatus.None;
    public List<DocumentAvailableItem> Items { get; set; } = [];
}

/// <summary>A line of the document with what is left to return.</summary>
public class DocumentAvailableItem
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public decimal OriginalQuantity { get; set; }
    public decimal ReturnedQuantity { get; set; }
    public decimal AvailableQuantity { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal Iva { get; set; }
    public bool IsExempt { get; set; }
    public string UnitAbbreviation { get; set; } = string.Empty;
}
