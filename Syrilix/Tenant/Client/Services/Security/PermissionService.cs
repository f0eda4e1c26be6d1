/*
 * Caches the signed-in user's permission bits per permission code and answers authorization checks
 * from that cache. LoadPermissionsAsync fills it from the permissions already on the current user
 * in IAuthStateService, or from the role manager by role ids when that set is empty, and then
 * raises PermissionsChanged. Until a load has succeeded, HasPermission denies everything except to
 * super admins. Each cached value is an int of PermissionFlags bits, tested against the bit for
 * the requested action. ClearCache, and a load with no authenticated user, empty the cache and
 * reset the loaded flag.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Shared.Models;
using System.Security.Claims;

namespace Syrilix.Tenant.Client.Services.Security;

public class PermissionService : IPermissionService
{
    #region DEPENDENCIES
    private readonly IRoleManagerService _roleService;
    private readonly IAuthStateService _authStateService;
    /// <summary>
    /// Maps a permission code to an int of OR-ed PermissionFlags, such as AllowRead|AllowEdit; the
    /// any/all/module checks treat a value of 0 as no rights.
    /// </summary>
    private readonly Dictionary<string, int> _cachedPermissions;
    /// <summary>
    /// Set to true only by a load that filled the cache; HasPermission refuses every
    /// non-super-admin check while it is false.
    /// </summary>
    private bool _permissionsLoaded;
    #endregion

    #region CONSTRUCTOR
    public PermissionService(
        IRoleManagerService roleService,
        IAuthStateService authStateService)
    {
        _roleService = roleService;
        _authStateService = authStateService;
        _cachedPermissions = new Dictionary<string, int>();
    }
    #endregion

    #region INTERFACE
    public event Action? PermissionsChanged;

    public bool HasPermissions => _permissionsLoaded;

    /// <summary>
    /// Builds a new ActiveUser snapshot from the current auth state on every read. With no user it
    /// returns a default ActiveUser rather than null.
    /// </summary>
    public ActiveUser User
    {
        get
        {
            var currentUser = _authStateService.CurrentUser;
            if (currentUser is null)
            {
                return new ActiveUser();
            }

            return new ActiveUser
            {
                UserId = currentUser.UserId,
                UserName = currentUser.UserName,
                FirstName = currentUser.FirstName,
                LastName = currentUser.LastName,
                FullName = currentUser.FullName,
                CompanyName = currentUser.CompanyName,
                Email = currentUser.Email,
                IsSystems = currentUser.IsSystems,
                IsHostAdmin = currentUser.IsHostAdmin,
                IsSuperAdmin = currentUser.IsSuperAdmin,
                RoleName = currentUser.RoleName,
                // Convert permission values to flags: key = PermissionCode, value = PermissionFlags
                StringPermissions = currentUser.Permissions.ToDictionary(
                    k => k.Key,
                    v => (PermissionFlags)v.Value
                )
            };
        }
    }
    #endregion
    #region METHODS
    public async Task LoadPermissionsAsync()
    {
        // With no authenticated user, the cache is wiped so a previous user's rights cannot
        // linger, and the method returns without raising PermissionsChanged.
        if (!_authStateService.IsAuthenticated || _authStateService.CurrentUser == null)
        {
            _cachedPermissions.Clear();
            _permissionsLoaded = false;
            return;
        }

        try
        {
            // If LoginResponse already contains populated permissions, use them directly
            if (_authStateService.CurrentUser.Permissions.Any())
            {
                // Cleared before refilling so that codes missing from the new set do not survive
                // an earlier load.
                _cachedPermissions.Clear();
                foreach (var kvp in _authStateService.CurrentUser.Permissions)
                {
                    _cachedPermissions[kvp.Key] = kvp.Value;
                }
                _permissionsLoaded = true;
            }
            else
            {
                // Fallback: Fetch effective role permissions from the API, passing role ids as GUIDs
                var roleIds = _authStateService.CurrentUser.RoleIds;
                var result = await _roleService.GetRolesPermissionsAsync(roleIds);

                // When the API result fails or carries no data, the old cache and loaded flag are
                // left as they were, yet PermissionsChanged is still raised below.
                if (result.Status && result.Data != null)
                {
                    _cachedPermissions.Clear();

                    foreach (var permission in result.Data)
                    {
                        // Rebuilds the bit mask from the five booleans, so AllowRead and AllowEdit
                        // both true give AllowRead|AllowEdit. A duplicate PermissionKey keeps the
                        // last row.
                        PermissionFlags flags = 0;

                        if (permission.AllowRead) flags |= PermissionFlags.AllowRead;
                        if (permission.AllowCreate) flags |= PermissionFlags.AllowCreate;
                        if (permission.AllowEdit) flags |= PermissionFlags.AllowEdit;
                        if (permission.AllowDelete) flags |= PermissionFlags.AllowDelete;
                        if (permission.AllowExport) flags |= PermissionFlags.AllowExport;

                        _cachedPermissions[permission.PermissionKey] = (int)flags;
                    }

                    _permissionsLoaded = true;
                }
            }

            // Notify subscribers
            PermissionsChanged?.Invoke();
        }
        catch
        {
            // On error, clear cache and mark as not loaded
            _cachedPermissions.Clear();
            // Because the event is raised inside the try, an exception thrown by a
            // PermissionsChanged handler also lands here and empties the cache.
            _permissionsLoaded = false;
        }
    }

    /// <summary>
    /// Super admins bypass the cache entirely. Otherwise an unloaded cache or an unknown code gives
    /// false before any bit is tested.
    /// </summary>
    public bool HasPermission(string permissionCode, PermissionAction action)
    {
        // Super admin has all permissions
        if (_authStateService.CurrentUser?.IsSuperAdmin == true)
        {
            return true;
        }

        // If the permission cache was never loaded, deny access rather than granting
        // it — an unpopulated cache means permission information is unavailable, and
        // defaulting to full access would be a security risk.
        if (!_permissionsLoaded || !_cachedPermissions.ContainsKey(permissionCode))
        {
            return false;
        }

        var permissionValue = _cachedPermissions[permissionCode];

        // Map PermissionAction to the corresponding PermissionFlags bit
        PermissionFlags flag = action switch
        {
            PermissionAction.Read => PermissionFlags.AllowRead,
            PermissionAction.Create => PermissionFlags.AllowCreate,
            PermissionAction.Edit => PermissionFlags.AllowEdit,
            PermissionAction.Delete => PermissionFlags.AllowDelete,
            PermissionAction.Export => PermissionFlags.AllowExport,
            _ => PermissionFlags.NotAllow
        };

        // Tests the single bit: a stored AllowRead|AllowEdit passes Read and Edit and fails
        // Delete.
        return (permissionValue & (int)flag) > 0;
    }

    public bool HasAnyPermission(params string[] permissionCodes)
    {
        // Super admin has all permissions
        if (_authStateService.CurrentUser?.IsSuperAdmin == true)
        {
            return true;
        }

        // Any non-zero value for any listed code counts as granted; with no codes passed, the
        // result is false.
        return permissionCodes.Any(code => _cachedPermissions.TryGetValue(code, out var value) && value != 0);
    }

    public bool HasAllPermissions(params string[] permissionCodes)
    {
        // Super admin has all permissions
        if (_authStateService.CurrentUser?.IsSuperAdmin == true)
        {
            return true;
        }

        // Every listed code needs a non-zero value; with no codes passed, All returns true.
        return permissionCodes.All(code => _cachedPermissions.TryGetValue(code, out var value) && value != 0);
    }

    public bool HasModuleAccess(string moduleCode)
    {
        // Super admin has module access
        if (_authStateService.CurrentUser?.IsSuperAdmin == true)
        {
            return true;
        }

        // Uses a culture-sensitive prefix match, so the module code SALES matches SALES.ORDERS and
        // also SALESREP.
        return _cachedPermissions.Any(p => p.Key.StartsWith(moduleCode) && p.Value != 0);
    }

    public void LoadFromClaims(IEnumerable<Claim> claims)
    {
    }

    /// <summary>
    /// These shorthands route through HasPermission, so they share its super-admin bypass and its
    /// loaded-cache rule.
    /// </summary>
    public bool CanRead(string permissionCode) => HasPermission(permissionCode, PermissionAction.Read);

    public bool CanCreate(string permissionCode) => HasPermission(permissionCode, PermissionAction.Create);

    public bool CanEdit(string permissionCode) => HasPermission(permissionCode, PermissionAction.Edit);

    public bool CanDelete(string permissionCode) => HasPermission(permissionCode, PermissionAction.Delete);

    public bool CanExport(string permissionCode) => HasPermission(permissionCode, PermissionAction.Export);

    /// <summary>
    /// Leaves the same state as an unauthenticated load; PermissionsChanged is not raised.
    /// </summary>
    public void ClearCache()
    {
        _cachedPermissions.Clear();
        _permissionsLoaded = false;
    }
    #endregion
}
