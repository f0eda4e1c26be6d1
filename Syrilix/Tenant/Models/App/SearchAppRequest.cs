/*
 * Paged app search with optional free text and a nullable Inactive flag.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.App;

public class SearchAppRequest : PagedRequest
{
    public string? SearchText { get; set; }
    public bool? Inactive { get; set; }
}
