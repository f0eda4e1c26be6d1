/*
 * Describes one sale invoice with its number, date, total, the amount paid so far and the balance
 * still owed.
 */
namespace Syrilix.ERP.Models.Admin.Finance;

public class GetPendingInvoicesResponse
{
    public Guid SaleId { get; set; }
    public string InvoiceNumber { get; set; } = string.Empty;
    public DateTime InvoiceDt { get; set; }
    public decimal Total { get; set; }
    public decimal PaidAmount { get; set; }
    /// <summary>
    /// Computed on each read and never stored: a total of 100 with 30 paid gives 70, and
    /// overpayment yields a negative value.
    /// </summary>
    public decimal PendingBalance => Total - PaidAmount;
}
