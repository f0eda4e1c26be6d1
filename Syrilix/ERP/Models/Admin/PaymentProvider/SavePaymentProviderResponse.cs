/*
 * Returns the saved payment-provider record's identifier and its row version value.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;
public class SavePaymentProviderResponse
{
    public Guid EntityId { get; set; }

    public uint RowVersion { get; set; }
}
