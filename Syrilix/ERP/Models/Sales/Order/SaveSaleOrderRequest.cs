/*
 * Input for saving a sale order with its product lines. StatusCode defaults to Draft, and each
 * line carries its own SubTotal beside the order Total.
 */
namespace Syrilix.ERP.Models.Sales.Order;
public class SaveSaleOrderRequest
{
    public Guid SaleOrderId { get; set; }
    public string OrderNumber { get; set; } = string.Empty;
    public DateTime OrderDate { get; set; }
    public Guid ClientId { get; set; }
    public Guid UserId { get; set; }
    public string StatusCode { get; set; } = "Draft";
    public DateTime? ExpectedDeliveryDate { get; set; }
    public string? Notes { get; set; }
    public decimal Total { get; set; }

    // Concurrency token
    public uint RowVersion { get; set; }

    public List<SaveSaleOrderProductRequest> Products { get; set; } = [];
}

public class SaveSaleOrderProductRequest
{
    public Guid SaleOrderProductId { get; set; }
    public Guid ProductId { get; set; }
    public decimal Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    /// <summary>
    /// The caller supplies SubTotal and Total; these classes do not derive them from quantity and
    /// price.
    /// </summary>
    public decimal SubTotal { get; set; }
}

public class SaveSaleOrderResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
