/*
 * Carries one permission's module, action and key as strings that default to empty.
 */
namespace Syrilix.Authorization.Contracts.Models;

public record AvailablePermissionResponse
{
    public string Module { get; init; } = string.Empty;
    public string Action { get; init; } = string.Empty;
    public string PermissionKey { get; init; } = string.Empty;
}
