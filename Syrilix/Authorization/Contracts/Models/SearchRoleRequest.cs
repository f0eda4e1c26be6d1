/*
 * Extends PagedRequest with two nullable filters: search text and a system-role flag.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Authorization.Contracts.Models;

public class SearchRoleRequest : PagedRequest
{
    public string? SearchText { get; init; }
    public bool? IsSystemRole { get; init; }
}
