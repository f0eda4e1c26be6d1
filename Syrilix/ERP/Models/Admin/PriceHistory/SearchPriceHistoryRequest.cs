/*
 * Adds filters for a year range, a product, a mark and a category to the shared paging request.
 */
namespace Syrilix.ERP.Models.Admin.PriceHistory;

using Syrilix.Shared.Models;

public class SearchPriceHistoryRequest : PagedRequest
{
    public int? YearFrom { get; set; }
    public int? YearTo { get; set; }
    public Guid? ProductId { get; set; }
    public Guid? MarkId { get; set; }
    public Guid? CategoryId { get; set; }
}
