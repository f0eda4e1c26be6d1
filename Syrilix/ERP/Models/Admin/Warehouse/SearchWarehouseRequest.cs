/*
 * Adds warehouse filters to the paged request. Every filter is either nullable or a string without
 * a default, so unset filters stay null.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Warehouse;

public class SearchWarehouseRequest : PagedRequest
{
    public string Name { get; init; }
    public Guid? CityId { get; init; }
    public Guid? StateId { get; init; }
    public bool? IsMain { get; init; }
    public string LocationType { get; init; }
    public bool? Active { get; init; }
}
