/*
 * Reports an order's status and amount, the optional id and state of its linked payment, a Success
 * flag and an optional error message.
 */
namespace Syrilix.ERP.Models.Payment;

public class GetPointOrderStatusResponse
{
	public bool Success { get; set; }

	public string OrderId { get; set; } = string.Empty;

	public string Status { get; set; } = string.Empty;

	public string? ExternalReference { get; set; }

	/// <summary>
	/// PaymentId is nullable, so it stays null unless a payment is set.
	/// </summary>
	public long? PaymentId { get; set; }

	public string? PaymentState { get; set; }

	public decimal Amount { get; set; }

	public string? ErrorMessage { get; set; }

    public GetPointOrderStatusResponse() { }
}
