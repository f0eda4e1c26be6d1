/*
 * Adds a free-text term and an optional active filter to paging.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Models;

public class SearchPriceListRequest : PagedRequest
{
    public string Term { get; set; }
    public bool? Active { get; set; }
}
