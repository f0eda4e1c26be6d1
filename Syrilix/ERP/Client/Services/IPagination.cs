/*
 * Plain holder of paging totals and the current page, with no logic.
 */
namespace Syrilix.ERP.Client.Services;

public class Pagination
{
    public int TotalCount { get; set; }
    public int TotalPages { get; set; }
    public int CurrentPage { get; set; }
    public int PageSize { get; set; }

}
