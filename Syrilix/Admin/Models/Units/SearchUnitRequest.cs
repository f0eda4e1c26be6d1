/*
 * Adds optional name and active filters to PagedRequest; both stay null when omitted.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Models.Units;

public class SearchUnitRequest : PagedRequest
{
    public string? Name { get; init; }
    public bool? Active { get; init; }
}
