/*
 * Result of an authorization, with the authorization code, transaction id, last four card digits,
 * brand, amount and installments, plus nullable ErrorMessage and ErrorCode.
 */
namespace Syrilix.ERP.Models.Payment;

public class PosNetAuthorizeResponse
{
	public bool Success { get; set; }

	public string? AuthorizationCode { get; set; }

	public string? TransactionId { get; set; }

	public string? CardLastFourDigits { get; set; }

	public string? CardBrand { get; set; }

	public decimal Amount { get; set; }

	public int Installments { get; set; }

	public DateTime? TransactionDate { get; set; }

	public string? ErrorMessage { get; set; }

	public string? ErrorCode { get; set; }

	public PosNetAuthorizeResponse() { }
}
