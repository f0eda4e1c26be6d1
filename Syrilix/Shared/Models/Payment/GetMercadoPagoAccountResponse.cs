namespace Syrilix.Shared.Models.Payment
{
    /// <summary>
    /// MercadoPago account of the dashboard (mercadopago/dashboard/account).
    /// </summary>
    public class GetMercadoPagoAccountResponse
    {
    }
}
