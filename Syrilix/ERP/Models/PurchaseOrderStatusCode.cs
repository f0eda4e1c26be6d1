/*
 * Six purchase order status strings with the same values as SaleOrderStatusCode; because they are
 * const, callers compile the literal text in.
 */
namespace Syrilix.ERP.Models
{
    public static class PurchaseOrderStatusCode
    {
        public const string Draft = "Draft";
        public const string Confirmed = "Confirmed";
        public const string PartialDelivered = "PartialDelivered";
        public const string Delivered = "Delivered";
        public const string Invoiced = "Invoiced";
        public const string Cancelled = "Cancelled";
    }
}
