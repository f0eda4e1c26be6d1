/*
 * Request, response and webhook shapes for a terminal payment. The request sends an amount,
 * description and external reference. The response returns the order id, status and card details.
 * The webhook notification reports a transaction's event, status and card details, tied back to
 * the sale by ExternalReference.
 */
namespace Syrilix.ERP.Models.Payment;

public class PosNetTerminalRequest
{
    public decimal Amount { get; set; }
    /// <summary>
    /// null! only silences nullable warnings; both strings stay null unless the caller sets them.
    /// </summary>
    public string Description { get; set; } = null!;
    public string ExternalReference { get; set; } = null!;
    public string? PaymentMethodType { get; set; } // e.g. "DEBIT", "CREDIT"
    public string? SubnetAcquirerId { get; set; }
}

public class PosNetTerminalResponse
{
    public bool Success { get; set; }
    public string? OrderId { get; set; }
    public string? Status { get; set; }
    public string? ErrorMessage { get; set; }
    public string? AuthorizationCode { get; set; }
    public string? CardBrand { get; set; }
    public string? CardLastFourDigits { get; set; }
    /// <summary>
    /// Nullable, so the response can leave the installment count out.
    /// </summary>
    public int? Installments { get; set; }
}

public class PosNetWebhookNotification
{
    public string Event { get; set; } = string.Empty;
    public string TransactionId { get; set; } = string.Empty;
    /// <summary>
    /// Repeats the ExternalReference sent in the request.
    /// </summary>
    public string ExternalReference { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string? CardBrand { get; set; }
    public string? CardLastFourDigits { get; set; }
    public string? AuthorizationCode { get; set; }
    public string? ErrorMessage { get; set; }
}
