/*
 * Result of a refund, giving its own RefundId next to the original TransactionId, amount, date and
 * nullable error fields.
 */
namespace Syrilix.ERP.Models.Payment;

public class PosNetRefundResponse
{
	public bool Success { get; set; }

	public string? RefundId { get; set; }

	public string? TransactionId { get; set; }

	public decimal Amount { get; set; }

	public DateTime? RefundDate { get; set; }

	public string? ErrorMessage { get; set; }

	public string? ErrorCode { get; set; }

	public PosNetRefundResponse() { }
}
