/*
 * One row of the sales report: an invoice with its totals, date, point of sale, client and payment
 * details, fiscal state, credit note state, discount and surcharge.
 */
namespace Syrilix.ERP.Models.Sale;

public class SaleSummaryDto
{
    public Guid InvoiceId { get; init; }
    public string InvoiceInfo { get; init; } = string.Empty;
    public decimal Total { get; init; }
    public decimal NetAmount { get; init; }
    public DateTime InvoiceDt { get; init; }
    /// <summary>
    /// PosId, PosName, SaleId and the three fiscal fields use set instead of init, so they can be
    /// changed after the row is built; the other fields cannot.
    /// </summary>
    public int? PosId { get; set; }
    public string? PosName { get; set; }
    public int Source { get; init; }
    public string? ClientName { get; init; }
    public string? PaymentType { get; init; }
    public string? PaymentProvider { get; init; }
    public string? TransactionNumber { get; init; }
    public Guid? SaleId { get; set; }

    public string? FiscalStatus { get; set; }

    public string? FiscalError { get; set; }

    public string? CAE { get; set; }

    /// <summary>
    /// Plain text, not an enum, and it defaults to "None".
    /// </summary>
    public string CreditNoteStatus { get; init; } = "None";

    public decimal Discount { get; init; }

    public decimal Surcharge { get; init; }
}
