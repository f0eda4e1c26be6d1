/*
 * Describes one credit-note line: quantity, unit price, IVA, an exempt flag, the unit abbreviation
 * and a sequence number. It also carries net, tax, subtotal and total amounts, which are stored as
 * given rather than computed here.
 */
namespace Syrilix.ERP.Models.CreditNote;

/// <summary>A product line of a credit note.</summary>
public class CreditNoteProductModel
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public decimal Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal Iva { get; set; }
    public bool IsExempt { get; set; }
    public string UnitAbbreviation { get; set; } = string.Empty;
    public int Seq { get; set; }
    public decimal NetAmount { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal SubTotal { get; set; }
    public decimal Total { get; set; }
}
