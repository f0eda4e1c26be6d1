/*
 * Pages through one price list's items, filtered by a free-text term.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Models;

public class SearchPriceListItemRequest : PagedRequest
{
    public Guid PriceListId { get; set; }
    public string Term { get; set; }
}
