/*
 * Printable invoice data: client, numbering, amounts, tax totals, authorization fields, seller,
 * line items and payments. Budget and ticket replies inherit it, unchanged or with an added sale
 * identifier, so a field added here shows up in all three. PaymentInfo starts as an "Efectivo"
 * payment and Payments as an empty list, while SaleProducts has to be set by whoever builds the
 * reply.
 */
namespace Syrilix.ERP.Models.Shared;

public class GetInvoiceResponse
{
    public string ClientName { get; set; } = null!;

    public string? CustomerSubDepartment { get; set; }

    public string ClientAddress { get; set; } = null!;

    public string ClientIvaName { get; set; } = null!;

    public DateTime InvoiceDt { get; set; }

    public int PointOfSale { get; set; }

    public string InvoiceNumber { get; set; } = null!;

    public int IvaId { get; set; }

    public Guid ClientId { get; set; }

    public string InvoiceType { get; set; } = null!;

    public decimal Discount { get; set; }

    public string? DiscountComment { get; set; }

    public decimal Surcharge { get; set; }

    public decimal NetAmount { get; set; }

    public decimal Total { get; set; }

    public int? PosId { get; set; }

    public string? PosName { get; set; }

    public string CAE { get; set; } = null!;

    public string? ExpirationDate { get; set; }

    public string Source { get; set; } = null!;

    public decimal Total21 { get; set; }

    public decimal Total105 { get; set; }

    public string DocNumber { get; set; } = null!;

    public string QrCodeAfip { get; set; } = null!;

    public string SellerName { get; set; } = null!;

    public byte[]? BarcodePicture { get; set; }

    /// <summary>
    /// Initialized with null! rather than a list, so it stays null until assigned, unlike Payments;
    /// code that builds this reply must set it before anything reads the list.
    /// </summary>
    public List<ProductModel> SaleProducts { get; set; } = null!;

    /// <summary>
    /// Defaults to a payment with type "Efectivo" and an amount of zero, so a reply built without
    /// payment data still shows a type.
    /// </summary>
    public Payment PaymentInfo { get; set; } = new() { PaymentType = "Efectivo" };

    /// <summary>
    /// Holds the individual payments, separate from the single PaymentInfo default.
    /// </summary>
    public List<Payment> Payments { get; set; } = [];

    // Nota de cambio sin precios.
    public bool IsGiftReceipt { get; set; }
    /// <summary>
    /// A nullable code and expiry that go with the gift receipt flag above.
    /// </summary>
    public string? GiftReceiptCode { get; set; }
    public DateTime? GiftReceiptExpirationDt { get; set; }

    /// <summary>
    /// Nested payment record; every field except Amount is nullable, so only Amount always has a
    /// value, which is zero by default.
    /// </summary>
    public class Payment
    {
        public decimal Amount { get; set; }
        public string? PaymentType { get; set; }
        public string? PaymentProvider { get; set; }
        public string? ConfirmationToken { get; set; }
        public string? TransactionNumber { get; set; }
        public string? ExternalPaymentId { get; set; }
        public string? PaymentStatus { get; set; }
        public DateTime? PaymentDate { get; set; }
    }
}
