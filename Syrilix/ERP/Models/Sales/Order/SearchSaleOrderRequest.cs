/*
 * Adds optional number, client, status, source, payment status and date filters to the shared
 * PagedRequest for sale order searches.
 */
namespace Syrilix.ERP.Models.Sales.Order;
public class SearchSaleOrderRequest : Syrilix.Shared.Models.PagedRequest
{
    public string? Number { get; init; }
    public Guid? ClientId { get; init; }
    public string? StatusCode { get; init; }
    public string? Source { get; init; }
    public string? PaymentStatus { get; init; }
    public DateTime? DateFrom { get; init; }
    public DateTime? DateTo { get; init; }
}
