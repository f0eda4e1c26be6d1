/*
 * Declares asynchronous role management: creating, reading, updating, deleting and cloning roles;
 * reading and assigning each role's permission flags; listing the permissions an app module
 * offers; linking users to roles; and lookup and paged search. Every call wraps its result in
 * ServiceResponse and takes an optional cancellation token. Calls that work across roles are
 * scoped by an appModuleCode string. Calls on a single role find it by its Guid alone.
 */
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Shared.Models;

namespace Syrilix.Authorization.Contracts;

public interface IRoleManagerService
{

    // Roles CRUD
    Task<ServiceResponse<List<RoleResponse>>> GetRolesAsync(string appModuleCode, CancellationToken ct = default);
    Task<ServiceResponse<RoleResponse>> GetRoleAsync(Guid roleId, CancellationToken ct = default);
    Task<ServiceResponse<RoleResponse>> CreateRoleAsync(SaveRoleRequest request, CancellationToken ct = default);
    /// <summary>
    /// Takes the same SaveRoleRequest shape as CreateRoleAsync, with the target role given
    /// separately by roleId.
    /// </summary>
    Task<ServiceResponse<RoleResponse>> UpdateRoleAsync(Guid roleId, SaveRoleRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteRoleAsync(Guid roleId, CancellationToken ct = default);
    Task<ServiceResponse<RoleResponse>> CloneRoleAsync(Guid roleId, string newName, CancellationToken ct = default);

    // Permissions
    Task<ServiceResponse<List<RolePermissionResponse>>> GetRolePermissionsAsync(Guid roleId, CancellationToken ct = default);

    /// <summary>
    /// Bulk load permissions for multiple roles in one query - N+1 prevention.
    /// </summary>
    Task<ServiceResponse<List<RolePermissionResponse>>> GetRolesPermissionsAsync(List<Guid> roleIds, CancellationToken ct = default);

    /// <summary>
    /// Each item pairs a PermissionKey with five Allow flags, one for each PermissionAction.
    /// </summary>
    Task<ServiceResponse<bool>> AssignPermissionsAsync(Guid roleId, List<RolePermissionAssignmentRequest> permissions, CancellationToken ct = default);
    Task<ServiceResponse<List<AvailablePermissionResponse>>> GetAvailablePermissionsAsync(string appModuleCode, CancellationToken ct = default);

    // Users
    Task<ServiceResponse<List<RoleResponse>>> GetUserRolesAsync(Guid userId, string appModuleCode, CancellationToken ct = default);
    /// <summary>
    /// The roles are passed as a list of Guids and are scoped by appModuleCode.
    /// </summary>
    Task<ServiceResponse<bool>> AssignRolesToUserAsync(Guid userId, List<Guid> roleIds, string appModuleCode, CancellationToken ct = default);

    // Lookups
    Task<ServiceResponse<List<LookupItemDTO>>> GetRoleLookupAsync(LookupRequest request, string appModuleCode, CancellationToken ct = default);

    // Search & Pagination
    Task<ServiceResponse<PagedResult<RoleResponse>>> SearchRolesAsync(SearchRoleRequest request, string appModuleCode, CancellationToken ct = default);
}
