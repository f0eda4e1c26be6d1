/*
 * Identifies the payment to fetch by its numeric PaymentId, which defaults to zero.
 */
namespace Syrilix.ERP.Models.Payment;

public class GetMercadoPagoPaymentRequest
{
	public long PaymentId { get; set; }

	public GetMercadoPagoPaymentRequest() { }
}
