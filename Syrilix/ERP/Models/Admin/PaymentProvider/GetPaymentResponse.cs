/*
 * Holds one payment's date and amount and the identifier of the payment way used.
 */
namespace Syrilix.ERP.Models.Admin.PaymentProvider;
public class GetPaymentResponse
{
    public Guid PaymentId { get; set; }
    public DateTime PaymentDt { get; set; }
    public decimal Amount { get; set; }
    public Guid PaymentWayId { get; set; }
}
