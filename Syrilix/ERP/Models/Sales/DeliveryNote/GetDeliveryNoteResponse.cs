/*
 * Full view of one delivery note: header fields, the client's name and code, optional links to a
 * sale order and a sale, the Inactive flag and the product lines. RowVersion comes back as the
 * same uint field that SaveDeliveryNoteRequest carries.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class GetDeliveryNoteResponse
{
    public Guid DeliveryNoteId { get; set; }
    public string Number { get; set; } = string.Empty;
    public DateTime Date { get; set; }
    public Guid ClientId { get; set; }
    public string ClientName { get; set; } = string.Empty;
    public int ClientCode { get; set; }
    public Guid? SaleOrderId { get; set; }
    public string? SaleOrderNumber { get; set; }
    public Guid? SaleId { get; set; }
    public string? Carrier { get; set; }
    public string? Notes { get; set; }
    public bool Inactive { get; set; }
    public uint RowVersion { get; set; }

    public List<GetDeliveryNoteProductResponse> Products { get; set; } = [];
}

public class GetDeliveryNoteProductResponse
{
    public Guid DeliveryNoteProductId { get; set; }
    public Guid ProductId { get; set; }
    public string? ProductName { get; set; }
    public int ProductCode { get; set; }
    public decimal Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    /// <summary>
    /// SaleOrderProductId is nullable, so a line need not point to a sale order line.
    /// </summary>
    public Guid? SaleOrderProductId { get; set; }
}
