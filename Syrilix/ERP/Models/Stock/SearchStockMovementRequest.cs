/*
 * Carries the filters for a search over stock movements, with paging inherited from PagedRequest;
 * each filter can be left unset.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Stock;

public class SearchStockMovementRequest : PagedRequest
{
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
    public Guid? ProductId { get; set; }
    public string ProductSearchTerm { get; set; }
    public bool IncludeBarcode { get; set; }
    public Guid? WarehouseId { get; set; }
    public string MovementType { get; set; }
    public string Reference { get; set; }
}
