/*
 * Three purchase statuses, Draft, Confirmed and Cancelled, each equal to its own name.
 */
namespace Syrilix.ERP.Models
{
    public static class PurchaseStatusCode
    {
        public const string Draft = "Draft";
        public const string Confirmed = "Confirmed";
        public const string Cancelled = "Cancelled";
    }
}
