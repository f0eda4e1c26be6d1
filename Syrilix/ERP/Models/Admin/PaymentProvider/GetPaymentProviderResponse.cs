/*
 * Returns one payment-provider record: a provider's invoice header, the payments recorded against
 * it and the way its total is allocated across purchases. Both lists start empty rather than null,
 * so readers can iterate them without a null check.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;

public class GetPaymentProviderResponse
{
    public Guid PaymentProviderId { get; set; }
    public Guid ProviderId { get; set; }
    public string InvoiceNumber { get; set; } = string.Empty;
    public DateTime InvoiceDt { get; set; }
    public string Description { get; set; } = string.Empty;
    public bool IsCompleted { get; set; }
    public decimal Total { get; set; }

    public List<PaymentItem> PaymentItems { get; set; } = [];
    public List<AllocationItem> Allocations { get; set; } = [];

    /// <summary>
    /// One payment line, which carries the payment way's name beside its identifier so it can be
    /// shown without a second lookup.
    /// </summary>
    public class PaymentItem
    {
        public Guid PaymentId { get; set; }
        public Guid PaymentWayId { get; set; }
        public string PaymentWayName { get; set; } = string.Empty;
        public DateTime PaymentDt { get; set; }
        public decimal Amount { get; set; }
    }

    public class AllocationItem
    {
        public Guid PurchaseId { get; set; }
        public string InvoiceNumber { get; set; } = string.Empty;
        public DateTime InvoiceDt { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// The purchase's pending amount, kept apart from AllocatedAmount, which is this record's
        /// share applied to that purchase.
        /// </summary>
        public decimal CurrentPendingAmount { get; set; }
        public decimal AllocatedAmount { get; set; }
    }
}
