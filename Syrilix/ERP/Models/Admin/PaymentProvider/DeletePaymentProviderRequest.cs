/*
 * Identifies the payment-provider record that a delete operation should act on.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;
public class DeletePaymentProviderRequest
{
    public Guid PaymentProviderId { get; set; }
}
