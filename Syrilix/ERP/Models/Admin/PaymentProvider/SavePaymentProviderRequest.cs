/*
 * Carries a payment-provider record for saving: the invoice header fields, one payment, and the
 * amounts to apply to individual purchases.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;

public class SavePaymentProviderRequest
{
    public Guid? PaymentProviderId { get; set; }

    public Guid ProviderId { get; set; }

    public string InvoiceNumber { get; set; } = string.Empty;

    public DateTime InvoiceDt { get; set; }

    public string Description { get; set; } = string.Empty;

    public bool IsCompleted { get; set; }

    public decimal Total { get; set; }
    /// <summary>
    /// Only one payment travels with each save, whereas the get response returns a list; it
    /// defaults to an empty item rather than null.
    /// </summary>
    public PaymentItem Payment { get; set; } = new PaymentItem();

    public List<PaymentAllocationModel> Allocations { get; set; } = [];

    public class PaymentItem
    {
        public Guid? PaymentId { get; set; }
        public DateTime PaymentDt { get; set; }
        public decimal Amount { get; set; }
        public Guid PaymentWayId { get; set; }
    }

    /// <summary>
    /// Pairs a purchase with the amount of this record that is applied to it.
    /// </summary>
    public class PaymentAllocationModel
    {
        public Guid PurchaseId { get; set; }
        public decimal Amount { get; set; }
    }
}
