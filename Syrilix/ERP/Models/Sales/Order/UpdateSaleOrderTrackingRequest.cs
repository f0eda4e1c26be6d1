/*
 * Updates the shipping, tracking and payment data of one sale order. Every field besides the id is
 * nullable, ShippingCost included, so a caller can leave any of them unset.
 */
namespace Syrilix.ERP.Models.Sales.Order;
public class UpdateSaleOrderTrackingRequest
{
    public Guid SaleOrderId { get; set; }
    public string? TrackingCode { get; set; }
    public string? TrackingUrl { get; set; }
    public string? ShippingCarrier { get; set; }
    public string? ShippingMethodName { get; set; }

    public string? PreferredDeliverySchedule { get; set; }
    public decimal? ShippingCost { get; set; }

    // ── Campos de sincronización de pagos MP ──
    public string? PaymentStatus { get; set; }
    public string? ExternalPaymentId { get; set; }
}
