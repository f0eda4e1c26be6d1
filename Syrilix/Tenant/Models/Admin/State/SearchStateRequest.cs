/*
 * Paged state search with optional name and active filters, both nullable.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Admin.State;

public class SearchStateRequest : PagedRequest
{
    public string? Name { get; set; }
    public bool? Active { get; set; }
}
