/*
 * Payment method numbers are fixed explicitly; Cash is 0 and is therefore the default value.
 */
namespace Syrilix.ERP.Models
{
    public enum PaymentMethodCode
    {
        Cash = 0,
        MercadoPagoQR = 1,
        Postnet = 2,
        BankTransfer = 3,
        OnAccount = 4,
        Cheque = 5,
        ModoQR = 6
    }
}
