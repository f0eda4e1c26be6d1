/*
 * Invoices in a cash surrender, with their grand total and ticket count. Each invoice records its
 * user, its post and whether it counts as an invoice.
 */
namespace Syrilix.ERP.Models.Sale;

public class SurrenderCashResponse
{
    public List<Invoice> Invoices { get; set; }
    public decimal Total { get; set; }
    /// <summary>
    /// Stored as its own value, separate from the Invoices list.
    /// </summary>
    public int TotalTicket { get; set; }

    public class Invoice
    {
        public Guid InvoiceId { get; set; }
        public string InvoiceInfo { get; set; }
        public decimal Total { get; set; }
        public string UserName { get; set; }
        public int Post { get; set; }
        public bool IsInvoice { get; set; }
    }
}
