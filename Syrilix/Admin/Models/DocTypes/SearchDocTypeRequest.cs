/*
 * Adds optional name and active filters to the members inherited from PagedRequest; each stays
 * null when omitted.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Models.DocTypes;

public class SearchDocTypeRequest : PagedRequest
{
    public string? Name { get; init; }
    public bool? Active { get; init; }
}
