/*
 * Paged city search with optional name, state and active filters, all nullable.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Admin.City;

public class SearchCityRequest : PagedRequest
{
    public string? Name { get; set; }
    public Guid? StateId { get; set; }
    public bool? Active { get; set; }
}
