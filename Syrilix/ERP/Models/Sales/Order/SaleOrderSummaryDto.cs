/*
 * Compact sale order row for lists. It repeats the status, channel, payment and logistics strings
 * of GetSaleOrderResponse with the same defaults: ERP, Cash, Pending and StorePickup. Its
 * properties are init-only, so a row is fixed once built.
 */
namespace Syrilix.ERP.Models.Sales.Order;
public class SaleOrderSummaryDto
{
    public Guid SaleOrderId { get; init; }
    public string OrderNumber { get; init; } = string.Empty;
    public DateTime OrderDate { get; init; }
    public Guid ClientId { get; init; }
    public string ClientName { get; init; } = string.Empty;
    public string StatusCode { get; init; } = string.Empty;
    public string StatusName { get; init; } = string.Empty;
    public decimal Total { get; init; }
    public string? Notes { get; init; }

    // ── Campos de canal de venta y pagos ──
    public string Source { get; init; } = "ERP";
    public string PaymentMethod { get; init; } = "Cash";
    public string PaymentStatus { get; init; } = "Pending";
    public string? ExternalPaymentId { get; init; }

    // ── Campos de logística ──
    public string DeliveryMethod { get; init; } = "StorePickup";
    public string? ShippingMethodName { get; init; }
    public string? ShippingCarrier { get; init; }
    public string? TrackingCode { get; init; }
    public string? TrackingUrl { get; init; }
    public string? RecipientName { get; init; }
    public string? RecipientDni { get; init; }
}
