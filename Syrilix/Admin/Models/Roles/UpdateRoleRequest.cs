namespace Syrilix.Admin.Models.Roles;

/// <summary>
/// Request to update an existing role.
/// </summary>
public class UpdateRoleRequest
{
    /// <summary>
    /// Gets or sets the ID of the role to update.
    /// </summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the name of the role.
    /// </summary>
    /// <example>Manager</example>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the role description.
    /// </summary>
    /// <example>Manager role with restricted access</example>
    public string? Description { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this is a super user role.
    /// </summary>
    /// <example>false</example>
    public bool IsSuperUser { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the role is inactive.
    /// </summary>
    /// <example>false</example>
    public bool Inactive { get; set; }

    /// <summary>
    /// Gets or sets the module code this role belongs to (e.g. ERP, SYS).
    /// Cross-module roles use SYS.
    /// </summary>
    /// <example>ERP</example>
    public string? AppModuleCode { get; set; }

    /// <summary>
    /// Gets or sets the list of permission codes (prefixed by operation type + resolved type, e.g. view:/PG1/FUL).
    /// </summary>
    /// <example>["view:/PG1/FUL", "create:/PG21/FUL"]</example>
    public List<string> Permissions { get; set; } = new();

    /// <summary>
    /// Gets or sets the detailed flag-based permissions.
    /// </summary>
    public List<Syrilix.Authorization.Contracts.Models.RolePermissionResponse> PermissionDetails { get; set; } = new();
}
