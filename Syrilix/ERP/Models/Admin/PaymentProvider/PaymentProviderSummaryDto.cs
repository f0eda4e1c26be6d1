/*
 * A list row for a payment-provider record that shows the provider's name, the invoice number and
 * the total.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;
public class PaymentProviderSummaryDto
{
    public Guid PaymentProviderId { get; set; }
    public string ProviderName { get; set; } = string.Empty;
    public string InvoiceNumber { get; set; } = string.Empty;
    public decimal Total { get; set; }
}
