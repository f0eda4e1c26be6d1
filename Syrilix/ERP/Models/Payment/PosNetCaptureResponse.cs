/*
 * Result of a capture: authorization code, transaction id, amount, date and error details. Every
 * field is nullable except Success and Amount.
 */
namespace Syrilix.ERP.Models.Payment;

public class PosNetCaptureResponse
{
	public bool Success { get; set; }

	public string? AuthorizationCode { get; set; }

	public string? TransactionId { get; set; }

	public decimal Amount { get; set; }

	public DateTime? CaptureDate { get; set; }

	public string? ErrorMessage { get; set; }

	public string? ErrorCode { get; set; }

	public PosNetCaptureResponse() { }
}
