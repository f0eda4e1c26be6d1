/*
 * Billing concept numbers; no member is 0, so default(BillingConceptCode) is an unnamed value.
 */
namespace Syrilix.ERP.Models
{
    public enum BillingConceptCode
    {
        Products = 1,
        Services = 2,
        ProductsAndServices = 3
    }
}
