/*
 * Sale save payload: header data, optional links to a warehouse, sale order, delivery note, ticket
 * or pastry order, totals, line items and payments. It also defines SalePaymentInfo, used both for
 * the single PaymentInfo and for each entry of Payments. Unset fields default to the
 * FacturaElectronica source, empty item and payment lists, and a cash payment.
 */
namespace Syrilix.ERP.Models.Shared;

public class SaveSaleRequest
{
    public Guid Id { get; set; }

    public DateTime InvoiceDt { get; set; }

    public Guid ClientId { get; set; }

    public string? CustomerSubDepartment { get; set; }

    public Guid? WarehouseId { get; set; }

    public Guid? SaleOrderId { get; set; }

    public Guid? DeliveryNoteId { get; set; }

    public Guid? TicketId { get; set; }

    public Guid? PastryOrderId { get; set; }

    public decimal Discount { get; set; }

    public string? DiscountComment { get; set; }

    public decimal Surcharge { get; set; }

    public decimal NetAmount { get; set; }

    public decimal Total { get; set; }

    public SourceCode Source { get; set; } = SourceCode.FacturaElectronica;

    public List<ProductModel> SaleProducts { get; set; } = [];

    /// <summary>
    /// A non-nullable string initialized with null!, so it stays null until assigned, while PosId
    /// defaults to zero.
    /// </summary>
    public string PosName { get; set; } = null!;

    public int PosId { get; set; }

    public DateTime? ServiceDateFrom { get; set; }

    public DateTime? ServiceDateTo { get; set; }

    public DateTime? PaymentDueDate { get; set; }

    public SalePaymentInfo PaymentInfo { get; set; } = new();

    public bool IsGiftReceipt { get; set; }

    public List<SalePaymentInfo> Payments { get; set; } = [];
}

// Información de cobro de la venta.
public class SalePaymentInfo
{
    /// <summary>
    /// A new payment defaults to type "cash" and provider "efectivo", and its other strings start
    /// empty rather than null.
    /// </summary>
    public string PaymentType { get; set; } = "cash";

    public string PaymentProvider { get; set; } = "efectivo";
    public string ConfirmationToken { get; set; } = "";
    public string TransactionNumber { get; set; } = "";
    public string ExternalPaymentId { get; set; } = "";
    public string PaymentStatus { get; set; } = "";
    public decimal Amount { get; set; }
    public DateTime? PaymentDate { get; set; }
}
