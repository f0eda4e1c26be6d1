/*
 * Returns the deleted payment-provider record's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;
public class DeletePaymentProviderResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
