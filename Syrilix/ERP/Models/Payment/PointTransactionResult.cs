/*
 * Outcome of a terminal transaction. PaymentId is nullable, while the string fields default to
 * empty rather than null.
 */
namespace Syrilix.ERP.Models.Payment;

public class PointTransactionResult
{
	public bool Success { get; set; }

	public string OrderId { get; set; } = string.Empty;

	public long? PaymentId { get; set; }

	public string AuthorizationCode { get; set; } = string.Empty;

	public string Message { get; set; } = string.Empty;
}
