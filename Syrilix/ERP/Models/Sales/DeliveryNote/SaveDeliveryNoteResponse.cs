/*
 * Holds the saved note's id and RowVersion, and defines the line shape that
 * SaveDeliveryNoteRequest lists in Products.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class SaveDeliveryNoteResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}

public class SaveDeliveryNoteProductRequest
{
    public Guid DeliveryNoteProductId { get; set; }
    public Guid ProductId { get; set; }
    public decimal Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    public Guid? SaleOrderProductId { get; set; }
}
