/*
 * Identifies the single delivery note to load by its id.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class GetDeliveryNoteRequest
{
    public Guid DeliveryNoteId { get; set; }
}
