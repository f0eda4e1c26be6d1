/*
 * Result of a transaction lookup: status, amount, authorization code, card brand and last four
 * digits, date, and an optional error message.
 */
namespace Syrilix.ERP.Models.Payment;

public class PosNetGetTransactionResponse
{
	public bool Success { get; set; }

	public string? TransactionId { get; set; }

	public string? Status { get; set; }

	public decimal Amount { get; set; }

	public string? AuthorizationCode { get; set; }

	public string? CardLastFourDigits { get; set; }

	public string? CardBrand { get; set; }

	public DateTime? TransactionDate { get; set; }

	public string? ErrorMessage { get; set; }
}
