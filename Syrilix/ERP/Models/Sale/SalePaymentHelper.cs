/*
 * Builds SalePaymentInfo records for four ways of paying: a MercadoPago card response, a PosNet
 * card authorization, cash and bank transfer. Each factory fills the same fields (type, provider,
 * confirmation token, transaction number, external id, status and date), so callers can store
 * every payment the same way. Cash and transfer are always marked approved and dated now in UTC.
 * The two card paths take their status and date from the provider's response.
 */
using Syrilix.ERP.Models.Payment;
using Syrilix.ERP.Models.Shared;

namespace Syrilix.ERP.Models.Sale;

public static class SalePaymentHelper
{
    public static SalePaymentInfo FromMercadoPago(SaveMercadoPagoPaymentResponse mpResponse)
    {
        var paymentInfo = new SalePaymentInfo
        {
            PaymentType = "Tarjeta",
            PaymentProvider = "MercadoPago"
        };

        // One provider id fills all three reference fields: token, transaction number and external
        // id.
        var confirmationToken = mpResponse.PaymentId;
        // When PaymentId is null, the null-conditional operator turns it into an empty string, so
        // these fields are empty instead of null.
        paymentInfo.ConfirmationToken = confirmationToken?.ToString() ?? string.Empty;
        paymentInfo.TransactionNumber = confirmationToken?.ToString() ?? string.Empty;
        paymentInfo.ExternalPaymentId = confirmationToken?.ToString() ?? string.Empty;
        paymentInfo.PaymentStatus = mpResponse.Status;
        // Fallback to DateCreated when DateApproved is absent.
        paymentInfo.PaymentDate = mpResponse.DateApproved ?? mpResponse.DateCreated;

        return paymentInfo;
    }

    public static SalePaymentInfo FromPosNet(PosNetAuthorizeResponse posNetResponse)
    {
        return new SalePaymentInfo
        {
            PaymentType = "Tarjeta",
            PaymentProvider = "PosNet",
            ConfirmationToken = posNetResponse.AuthorizationCode,
            TransactionNumber = posNetResponse.TransactionId,
            ExternalPaymentId = posNetResponse.TransactionId,
            PaymentStatus = posNetResponse.Success ? "approved" : "rejected",
            PaymentDate = posNetResponse.TransactionDate ?? DateTime.UtcNow
        };
    }

    public static SalePaymentInfo FromCash()
    {
        return new SalePaymentInfo
        {
            PaymentType = "Efectivo",
            PaymentProvider = string.Empty,
            ConfirmationToken = string.Empty,
            TransactionNumber = string.Empty,
            ExternalPaymentId = string.Empty,
            PaymentStatus = "approved",
            PaymentDate = DateTime.UtcNow
        };
    }

    public static SalePaymentInfo FromTransfer(string transactionNumber, string confirmationCode)
    {
        return new SalePaymentInfo
        {
            PaymentType = "Transferencia",
            PaymentProvider = string.Empty,
            ConfirmationToken = confirmationCode,
            TransactionNumber = transactionNumber,
            ExternalPaymentId = transactionNumber,
            PaymentStatus = "approved",
            PaymentDate = DateTime.UtcNow
        };
    }
}
