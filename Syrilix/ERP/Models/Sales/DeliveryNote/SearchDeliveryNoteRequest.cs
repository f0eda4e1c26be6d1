/*
 * Adds optional number, client and date-bound filters to the shared PagedRequest for delivery note
 * searches.
 */
namespace Syrilix.ERP.Models.Sales.DeliveryNote;

public class SearchDeliveryNoteRequest : Syrilix.Shared.Models.PagedRequest
{
    public string? Number { get; init; }
    public Guid? ClientId { get; init; }
    public DateTime? DateFrom { get; init; }
    public DateTime? DateTo { get; init; }
}
