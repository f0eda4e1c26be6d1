/*
 * Carries the reason given for a refund.
 */
namespace Syrilix.ERP.Models.Payment;

public class RefundPaymentRequest
{
    public string Reason { get; set; } = string.Empty;
}
