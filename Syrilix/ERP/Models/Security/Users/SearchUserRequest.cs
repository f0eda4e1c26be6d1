/*
 * Paged user search filters, each nullable, so a filter left null stays unset.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Security.Users;

public class SearchUserRequest : PagedRequest
{
    public string? SearchText { get; init; }
    public Guid? RoleId { get; init; }
    public bool? Status { get; init; }
}
