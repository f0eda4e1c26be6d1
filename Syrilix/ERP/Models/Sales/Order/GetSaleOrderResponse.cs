/*
 * Full view of one sale order: header, client and user names, status code and name, then payment
 * and sales-channel fields, shipping and recipient details, the linked invoice, and product lines
 * with delivered and invoiced quantities and promotion data. PaymentMethod, Source, PaymentStatus
 * and DeliveryMethod are plain strings with defaults rather than enums. The values listed in the
 * trailing comments are therefore not enforced by this type.
 */
namespace Syrilix.ERP.Models.Sales.Order;
public class GetSaleOrderResponse
{
    public Guid SaleOrderId { get; set; }
    public string OrderNumber { get; set; } = string.Empty;
    public DateTime OrderDate { get; set; }
    public Guid ClientId { get; set; }
    public string ClientName { get; set; } = string.Empty;
    public int ClientCode { get; set; }
    public Guid UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public string StatusCode { get; set; } = string.Empty;
    public string StatusName { get; set; } = string.Empty;
    public DateTime? ExpectedDeliveryDate { get; set; }
    public decimal Total { get; set; }
    public string? Notes { get; set; }
    public bool Inactive { get; set; }
    public uint RowVersion { get; set; }

    // ── Campos de canal de venta y pagos ──
    public string PaymentMethod { get; set; } = "Cash"; // Cash, MercadoPago, BankTransfer
    public string? ExternalPaymentId { get; set; }
    public string Source { get; set; } = "ERP"; // ERP, Web
    public Guid? PickupWarehouseId { get; set; }
    public string? PickupWarehouseName { get; set; }
    /// <summary>
    /// ShippingCost and DiscountAmount are non-nullable, so an order with no shipping or discount
    /// reads 0.
    /// </summary>
    public decimal ShippingCost { get; set; }
    public decimal DiscountAmount { get; set; }
    public string? CouponCode { get; set; }
    public string PaymentStatus { get; set; } = "Pending"; // Pending, Approved, InProcess, Rejected

    // ── Campos de logística ──
    public string DeliveryMethod { get; set; } = "StorePickup"; // StorePickup, HomeDelivery
    public string? ShippingAddress { get; set; }
    public string? ShippingCity { get; set; }
    public string? ShippingState { get; set; }
    public string? ShippingZip { get; set; }
    public string? RecipientName { get; set; }
    public string? RecipientDni { get; set; }
    public string? RecipientPhone { get; set; }
    /// <summary>
    /// The logistics fields around this one are nullable, while TotalWeightGrams is a plain decimal
    /// that defaults to 0.
    /// </summary>
    public Guid? ShippingZoneId { get; set; }
    public string? ShippingMethodName { get; set; }
    public string? ShippingCarrier { get; set; }
    public string? TrackingCode { get; set; }
    public string? TrackingUrl { get; set; }
    public string? PreferredDeliverySchedule { get; set; }
    public decimal TotalWeightGrams { get; set; }

    // ── Vinculo con Factura (invoiced) ──
    public Guid? InvoicedSaleId { get; set; }
    /// <summary>
    /// InvoicedSaleId and InvoiceNumber are both nullable, so an order with no linked invoice
    /// leaves them null.
    /// </summary>
    public string? InvoiceNumber { get; set; }
    public List<GetSaleOrderProductResponse> Products { get; set; } = [];
}

public class GetSaleOrderProductResponse
{
    public Guid SaleOrderProductId { get; set; }
    public Guid SaleOrderId { get; set; }
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public int ProductCode { get; set; }
    public decimal Quantity { get; set; }
    /// <summary>
    /// Quantity, DeliveredQuantity and InvoicedQuantity are kept separately per line, so the
    /// amounts delivered and invoiced can differ from the ordered amount and from each other.
    /// </summary>
    public decimal DeliveredQuantity { get; set; }
    public decimal InvoicedQuantity { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal SubTotal { get; set; }

    // ── Campos de promoción ──
    public bool IsPromo { get; set; }
    /// <summary>
    /// The promotion detail fields are nullable and can stay null on lines without a promotion,
    /// while PromoDiscountAmount is a plain decimal that reads 0.
    /// </summary>
    public Syrilix.Shared.Entities.PromotionType? PromotionType { get; set; }
    public decimal? PromotionDiscountPercent { get; set; }
    public int? PromotionBuyQuantity { get; set; }
    public int? PromotionPayQuantity { get; set; }
    public string? PromotionName { get; set; }
    public decimal PromoDiscountAmount { get; set; }
}
