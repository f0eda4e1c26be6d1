/*
 * Names the delivery note to delete; the response returns its id and RowVersion.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class DeleteDeliveryNoteRequest
{
    public Guid DeliveryNoteId { get; set; }
}

public class DeleteDeliveryNoteResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
