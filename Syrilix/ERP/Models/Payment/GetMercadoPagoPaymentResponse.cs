/*
 * Returns a fetched payment's status, amounts, method codes and dates, alongside a Success flag
 * and an optional ErrorMessage.
 */
namespace Syrilix.ERP.Models.Payment;

public class GetMercadoPagoPaymentResponse
{
	public bool Success { get; set; }

	public long PaymentId { get; set; }

	public string? Status { get; set; }

	public string? StatusDetail { get; set; }

	/// <summary>
	/// TransactionAmount is a non-nullable decimal, so it reads 0 whenever it is not set.
	/// </summary>
	public decimal TransactionAmount { get; set; }

	public string? PaymentMethodId { get; set; }

	public string? PaymentTypeId { get; set; }

	public DateTime? DateCreated { get; set; }

	public DateTime? DateApproved { get; set; }

	public string? ExternalReference { get; set; }

	public string? ErrorMessage { get; set; }

	public GetMercadoPagoPaymentResponse() { }
}
