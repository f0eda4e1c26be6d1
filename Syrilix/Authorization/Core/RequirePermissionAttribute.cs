/*
 * Attaches a permission code, the action it requires and optional alternate codes to a class or
 * method, for code that reads the attribute to enforce them.
 */
namespace Syrilix.Authorization.Core;

/// <summary>
/// Attribute to specify required permission for a controller or action
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public class RequirePermissionAttribute : Attribute
{
    public string PermissionCode { get; }
    public Contracts.PermissionAction Action { get; }
    public IReadOnlyList<string> AlternatePermissionCodes { get; }

    public RequirePermissionAttribute(string permissionCode, Contracts.PermissionAction action) 
        : this(permissionCode, action, Array.Empty<string>())
    {
    }

    public RequirePermissionAttribute(string permissionCode, Contracts.PermissionAction action, params string[] alternatePermissionCodes)
    {
        PermissionCode = permissionCode;
        Action = action;
        // A null params array becomes empty, so AlternatePermissionCodes is never null.
        AlternatePermissionCodes = alternatePermissionCodes ?? Array.Empty<string>();
    }
}
