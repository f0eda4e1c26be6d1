/*
 * Requests to turn a sale order into a delivery note or an invoice. Both requests list order lines
 * by id, each with a quantity to process.
 */
namespace Syrilix.ERP.Models.Sales.Order;

public class GenerateDeliveryNoteRequest
{
    public Guid SaleOrderId { get; set; }
    /// <summary>
    /// Nullable here; the invoice request uses a non-nullable Guid instead.
    /// </summary>
    public Guid? WarehouseId { get; set; }
    public List<FulfillmentItemRequest> Items { get; set; } = new();
}

public class GenerateInvoiceRequest
{
    public Guid SaleOrderId { get; set; }
    public int PosId { get; set; }
    public string PosName { get; set; } = string.Empty;
    public Guid WarehouseId { get; set; }
    /// <summary>
    /// The source defaults to FacturaElectronica and AutoFiscalize defaults to true.
    /// </summary>
    public SourceCode Source { get; set; } = SourceCode.FacturaElectronica;
    public bool AutoFiscalize { get; set; } = true;
    public List<FulfillmentItemRequest> Items { get; set; } = new();
}

public class FulfillmentItemRequest
{
    public Guid SaleOrderProductId { get; set; }
    public decimal QuantityToProcess { get; set; }
}
