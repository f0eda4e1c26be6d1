/*
 * Adds filters for the warehouse, an inventory date range and the status code to the shared paging
 * request.
 */
namespace Syrilix.ERP.Models.Admin.PhysicalInventory;

using Syrilix.Shared.Models;

public class SearchInventoryRequest : PagedRequest
{
    public Guid? WarehouseId { get; init; }
    public DateTime? DateFrom { get; init; }
    public DateTime? DateTo { get; init; }
    public string StatusCode { get; init; } = string.Empty;
}
