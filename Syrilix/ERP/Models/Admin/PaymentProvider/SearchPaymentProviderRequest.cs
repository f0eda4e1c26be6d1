/*
 * Adds filters for the provider, the invoice number and an invoice date range to the shared paging
 * request; InvoiceNumber defaults to empty rather than null.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;

using Syrilix.Shared.Models;

public class SearchPaymentProviderRequest : PagedRequest
{
    public Guid? ProviderId { get; set; }
    public string InvoiceNumber { get; set; } = string.Empty;
    public DateTime? FromInvoiceDt { get; set; }
    public DateTime? ToInvoiceDt { get; set; }
}
