using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Syrilix.Authorization.Contracts;

/// <summary>
/// One value per PermissionFlags bit, in the same order: Read, Create, Edit, Delete, Export.
/// </summary>
public enum PermissionAction { Read, Create, Edit, Delete, Export }

public interface IPermissionService
{
    ActiveUser User { get; }
    /// <summary>
    /// Raised when the loaded permissions change, so subscribers can rerun their checks.
    /// </summary>
    event Action? PermissionsChanged;

    bool HasPermission(string permissionCode, PermissionAction action);
    /// <summary>
    /// Takes bare codes with no action, unlike HasPermission, which checks one action.
    /// </summary>
    bool HasAnyPermission(params string[] permissionCodes);
    bool HasAllPermissions(params string[] permissionCodes);
    bool HasModuleAccess(string moduleCode);
    /// <summary>
    /// Two ways to fill permissions: synchronously from claims, or by an asynchronous load.
    /// </summary>
    void LoadFromClaims(IEnumerable<Claim> claims);
    Task LoadPermissionsAsync();
    /// <summary>
    /// Read flag for a CRM permission key (same granularity as other modules).
    /// </summary>
    bool CanRead(string permissionCode);

    /// <summary>
    /// Create flag for a CRM permission key (same granularity as other modules).
    /// </summary>
    bool CanCreate(string permissionCode);

    /// <summary>
    /// Edit flag for a CRM permission key (same granularity as other modules).
    /// </summary>
    /// <param name="permissionCode">Example: crm.{variant}.customer.{module}.edit</param>
    bool CanEdit(string permissionCode);

    /// <summary>
    /// Delete flag for a CRM permission key (same granularity as other modules).
    /// </summary>
    bool CanDelete(string permissionCode);

    /// <summary>
    /// Export flag for a CRM permission key (same granularity as other modules).
    /// </summary>
    bool CanExport(string permissionCode);

    bool HasPermissions { get; }
}
