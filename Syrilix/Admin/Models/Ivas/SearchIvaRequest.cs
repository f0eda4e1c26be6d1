/*
 * Optional filters layered on PagedRequest; each nullable flag stays null when the caller leaves
 * it out.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Models.Ivas;

public class SearchIvaRequest : PagedRequest
{
    public string? Name { get; init; }
    public bool? Active { get; init; }
    public bool? Client { get; init; }
    public bool? Provider { get; init; }
}
