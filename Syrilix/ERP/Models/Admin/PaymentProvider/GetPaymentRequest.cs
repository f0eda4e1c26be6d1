/*
 * Carries the optional identifier of a single payment to fetch.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;
public class GetPaymentRequest
{
    public Guid? PaymentId { get; set; }
}
