namespace Syrilix.ERP.Models.Payment;

/// <summary>
/// PaymentId is a long, matching PaymentId in the payment response.
/// </summary>
public class SaveMercadoPagoRefundRequest
{
    /// <summary>
    /// ID del pago en MercadoPago que se desea reembolsar
    /// </summary>
    public long PaymentId { get; set; }
    
    /// <summary>
    /// Monto a reembolsar (opcional). Si no se especifica, se reembolsa el monto total.
    /// </summary>
    public decimal? Amount { get; set; }
}
