/*
 * Adds an optional name filter and an optional active-state filter to the shared paging request.
 */
namespace Syrilix.ERP.Models.Admin.Mark;

using Syrilix.Shared.Models;

public class SearchMarkRequest : PagedRequest
{
    public string Name { get; init; }
    public bool? Active { get; init; }
}
