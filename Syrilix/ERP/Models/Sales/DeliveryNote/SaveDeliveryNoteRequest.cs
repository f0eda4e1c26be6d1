/*
 * Input for saving a delivery note with its header, RowVersion and full product list.
 * DeliveryNoteId is nullable, while the id of each line is a plain Guid.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class SaveDeliveryNoteRequest
{
    public Guid? DeliveryNoteId { get; set; }
    public string Number { get; set; } = string.Empty;
    public DateTime Date { get; set; }
    public Guid ClientId { get; set; }
    public Guid? SaleOrderId { get; set; }
    public Guid? SaleId { get; set; }
    public string? Carrier { get; set; }
    public string? Notes { get; set; }
    public uint RowVersion { get; set; }

    public List<SaveDeliveryNoteProductRequest> Products { get; set; } = [];
}
