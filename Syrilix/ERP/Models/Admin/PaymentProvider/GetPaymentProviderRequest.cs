/*
 * Carries the optional identifier of the payment-provider record to fetch.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;
public class GetPaymentProviderRequest
{
    public Guid? PaymentProviderId { get; set; }
}
