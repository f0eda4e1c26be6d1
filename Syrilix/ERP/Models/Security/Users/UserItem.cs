/*
 * Flat user row for search results; name, status and role arrive as display strings that default
 * to empty.
 */
namespace Syrilix.ERP.Models.Security.Users;

public class UserItem
{
    public Guid UserId { get; init; }
    public string UserName { get; init; } = string.Empty;
    public string FullName { get; init; } = string.Empty;
    public string Status { get; init; } = string.Empty;
    public string RoleName { get; init; } = string.Empty;
}
