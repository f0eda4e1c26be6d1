/*
 * Client-side proxy for the role and permission endpoints. Each method builds a relative route,
 * sometimes adds an escaped appCode query value, and passes the route and any body to the
 * inherited GetAsync, PostAsync, PutAsync or DeleteAsync helper, returning that helper's
 * ServiceResponse unchanged. The class keeps no state of its own, so calls are independent and
 * need no particular order. Role routes sit under roles/, user role assignments under
 * users/{id}/roles, and the permission catalogue under permissions/available.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Shared.Models;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public class RoleService : BaseApiService, IRoleManagerService
{
    public RoleService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<List<RoleResponse>>> GetRolesAsync(string appModuleCode, CancellationToken ct = default)
    {
        // A null module code becomes ALL. The value is escaped so spaces or ampersands cannot
        // break the query; for example, a code of A B is sent as appCode=A%20B.
        return await this.GetAsync<List<RoleResponse>>($"roles/by-app?appCode={Uri.EscapeDataString(appModuleCode ?? "ALL")}", ct);
    }

    /// <summary>
    /// The search criteria travel in the POST body, while the module filter stays in the query
    /// string and defaults to ALL, as in the plain list call.
    /// </summary>
    public async Task<ServiceResponse<PagedResult<RoleResponse>>> SearchRolesAsync(SearchRoleRequest request, string appModuleCode, CancellationToken ct = default)
    {
        return await this.PostAsync<PagedResult<RoleResponse>>($"roles/search?appCode={Uri.EscapeDataString(appModuleCode ?? "ALL")}", request, ct);
    }

    public async Task<ServiceResponse<RoleResponse>> GetRoleAsync(Guid roleId, CancellationToken ct = default)
    {
        return await this.GetAsync<RoleResponse>($"roles/detail/{roleId}", ct);
    }

    public async Task<ServiceResponse<RoleResponse>> CreateRoleAsync(SaveRoleRequest request, CancellationToken ct = default)
    {
        return await this.PostAsync<RoleResponse>("roles/create", request, ct);
    }

    public async Task<ServiceResponse<RoleResponse>> UpdateRoleAsync(Guid roleId, SaveRoleRequest request, CancellationToken ct = default)
    {
        return await this.PutAsync<RoleResponse>($"roles/update/{roleId}", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteRoleAsync(Guid roleId, CancellationToken ct = default)
    {
        return await this.DeleteAsync<bool>($"roles/remove/{roleId}", ct);
    }

    public async Task<ServiceResponse<RoleResponse>> CloneRoleAsync(Guid roleId, string newName, CancellationToken ct = default)
    {
        // A null name is sent as an empty newName value. The clone is a POST with no body, so the
        // route and query carry all of its input.
        var url = $"roles/{roleId}/clone?newName={Uri.EscapeDataString(newName ?? string.Empty)}";
        return await this.PostAsync<RoleResponse>(url, null, ct);
    }

    public async Task<ServiceResponse<List<RolePermissionResponse>>> GetRolePermissionsAsync(Guid roleId, CancellationToken ct = default)
    {
        return await this.GetAsync<List<RolePermissionResponse>>($"roles/{roleId}/permissions", ct);
    }

    public async Task<ServiceResponse<List<RolePermissionResponse>>> GetRolesPermissionsAsync(List<Guid> roleIds, CancellationToken ct = default)
    {
        // Fetches permissions for several roles in one request by posting the id list as the body
        // instead of encoding it in the URL.
        return await this.PostAsync<List<RolePermissionResponse>>("roles/permissions/batch", roleIds, ct);
    }

    public async Task<ServiceResponse<bool>> AssignPermissionsAsync(Guid roleId, List<RolePermissionAssignmentRequest> permissions, CancellationToken ct = default)
    {
        return await this.PutAsync<bool>($"roles/{roleId}/permissions", permissions, ct);
    }

    public async Task<ServiceResponse<List<AvailablePermissionResponse>>> GetAvailablePermissionsAsync(string appModuleCode, CancellationToken ct = default)
    {
        // Here the code is inserted without escaping and without a default, so a null code yields
        // an empty appCode value.
        return await this.GetAsync<List<AvailablePermissionResponse>>($"permissions/available?appCode={appModuleCode}", ct);
    }

    public async Task<ServiceResponse<List<RoleResponse>>> GetUserRolesAsync(Guid userId, string appModuleCode, CancellationToken ct = default)
    {
        return await this.GetAsync<List<RoleResponse>>($"users/{userId}/roles?appCode={Uri.EscapeDataString(appModuleCode ?? "ALL")}", ct);
    }

    public async Task<ServiceResponse<bool>> AssignRolesToUserAsync(Guid userId, List<Guid> roleIds, string appModuleCode, CancellationToken ct = default)
    {
        // Sends the role id list with PUT. Here a null module code defaults to ERP rather than
        // ALL.
        return await this.PutAsync<bool>($"users/{userId}/roles?appCode={Uri.EscapeDataString(appModuleCode ?? "ERP")}", roleIds, ct);
    }

    public async Task<ServiceResponse<List<LookupItemDTO>>> GetRoleLookupAsync(LookupRequest request, string appModuleCode, CancellationToken ct = default)
    {
        return await this.PostAsync<List<LookupItemDTO>>($"roles/lookup?appCode={Uri.EscapeDataString(appModuleCode ?? "ALL")}", request, ct);
    }
}
