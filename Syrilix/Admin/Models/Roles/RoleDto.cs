namespace Syrilix.Admin.Models.Roles;

/// <summary>
/// Data Transfer Object for Role entity.
/// </summary>
public class RoleDto
{
    /// <summary>
    /// Gets or sets the unique identifier.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the tenant ID.
    /// </summary>
    public Guid TenantId { get; set; }

    /// <summary>
    /// Gets or sets the role name.
    /// </summary>
    /// <example>Admin</example>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the role description.
    /// </summary>
    /// <example>Administrator role with full system access</example>
    public string? Description { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this is a super user role.
    /// </summary>
    /// <example>true</example>
    public bool IsSuperUser { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the role is inactive.
    /// </summary>
    /// <example>false</example>
    public bool Inactive { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this is a system role.
    /// </summary>
    /// <example>false</example>
    public bool IsSystemRole { get; set; }

    /// <summary>
    /// Gets or sets the module code this role belongs to (e.g. ERP, SYS).
    /// Cross-module roles use SYS.
    /// </summary>
    /// <example>ERP</example>
    public string? AppModuleCode { get; set; }

    /// <summary>
    /// Gets or sets the list of permission codes assigned to the role (prefixed by operation type + resolved type, e.g. view:/PG1/FUL).
    /// </summary>
    /// <example>["view:/PG1/FUL", "create:/PG21/FUL"]</example>
    public List<string> Permissions { get; set; } = new();

    /// <summary>
    /// Gets or sets the detailed flag-based permissions.
    /// </summary>
    public List<Syrilix.Authorization.Contracts.Models.RolePermissionResponse> PermissionDetails { get; set; } = new();
}
