/*
 * Invoice row whose defaults are ARS currency, "Paid" status and "Mercado Pago" as payment method;
 * reference and receipt URL may be null.
 */
namespace Syrilix.Tenant.Models.Billing;

public class SubscriptionInvoiceDto
{
    public Guid Id { get; set; }
    public string InvoiceNumber { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string Currency { get; set; } = "ARS";
    public string Status { get; set; } = "Paid";
    public DateTime InvoiceDate { get; set; }
    public string PaymentMethod { get; set; } = "Mercado Pago";
    public string? ExternalReference { get; set; }
    public string? ReceiptUrl { get; set; }
}
