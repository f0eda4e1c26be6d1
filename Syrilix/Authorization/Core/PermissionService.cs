/*
 * Answers permission and module-access questions against a shared ActiveUser, and can rebuild that
 * user's privilege flags, permissions, modules, roles and identity from a claim list. Checks apply
 * module gating first and only then let super admins, systems users and host admins through, so
 * privilege never overrides a module the user lacks. LoadFromClaims clears the collections before
 * refilling them and raises PermissionsChanged afterwards so subscribers can re-evaluate.
 * Subclasses reach the same user and event through the protected members.
 */
using System.Security.Claims;
using System.Text.Json;
using Syrilix.Authorization.Contracts;

namespace Syrilix.Authorization.Core;

public class PermissionService : IPermissionService
{
    private readonly ActiveUser _activeUser;

    /// <summary>
    /// Raised only from NotifyPermissionsChanged, which LoadFromClaims calls at its end.
    /// </summary>
    public event Action? PermissionsChanged;

    public PermissionService(ActiveUser activeUser)
    {
        _activeUser = activeUser;
    }

    public ActiveUser User => _activeUser;

    protected ActiveUser ActiveUser => _activeUser;

    protected void NotifyPermissionsChanged()
    {
        PermissionsChanged?.Invoke();
    }

    /// <summary>
    /// Any of the three flags bypasses per-code permission checks, though not module gating.
    /// </summary>
    private bool IsPrivileged => _activeUser.IsSuperAdmin || _activeUser.IsSystems || _activeUser.IsHostAdmin;
    private bool IsPlatformPrivileged => _activeUser.IsSystems || _activeUser.IsHostAdmin;

    public bool HasPermission(string permissionCode, PermissionAction action)
    {
        // When no module is derived from the code, the module check is skipped entirely.
        var moduleCode = GetModuleFromPermissionCode(permissionCode);
        if (!string.IsNullOrEmpty(moduleCode) && !HasModuleAccess(moduleCode))
        {
            return false;
        }

        if (IsPrivileged)
        {
            return true;
        }

        // An action outside the five mapped ones asks Can for NotAllow.
        PermissionFlags requiredFlags = action switch
        {
            PermissionAction.Read => PermissionFlags.AllowRead,
            PermissionAction.Create => PermissionFlags.AllowCreate,
            PermissionAction.Edit => PermissionFlags.AllowEdit,
            PermissionAction.Delete => PermissionFlags.AllowDelete,
            PermissionAction.Export => PermissionFlags.AllowExport,
            _ => PermissionFlags.NotAllow
        };

        return _activeUser.Can(permissionCode, requiredFlags);
    }

    public bool HasAnyPermission(params string[] permissionCodes)
    {
        // Codes in modules the user cannot access are discarded first; if none remain the answer
        // is false, even for privileged users, and an empty argument list also gives false.
        var validCodes = permissionCodes.Where(code =>
        {
            var moduleCode = GetModuleFromPermissionCode(code);
            return string.IsNullOrEmpty(moduleCode) || HasModuleAccess(moduleCode);
        }).ToList();

        if (validCodes.Count == 0)
        {
            return false;
        }

        if (IsPrivileged)
        {
            return true;
        }

        // A code counts when it is present with any flags other than NotAllow; the specific action
        // is not considered.
        return validCodes.Any(code =>
            _activeUser.StringPermissions.TryGetValue(code, out var flags) && flags != PermissionFlags.NotAllow);
    }

    public bool HasAllPermissions(params string[] permissionCodes)
    {
        // A single inaccessible module among the codes fails the whole check.
        foreach (var codes in permissionCodes)
        {
            var moduleCode = GetModuleFromPermissionCode(codes);
            if (!string.IsNullOrEmpty(moduleCode) && !HasModuleAccess(moduleCode))
            {
                return false;
            }
        }

        if (IsPrivileged)
        {
            return true;
        }

        // Every code must be present with flags other than NotAllow; with no codes at all, All
        // returns true.
        return permissionCodes.All(code =>
            _activeUser.StringPermissions.TryGetValue(code, out var flags) && flags != PermissionFlags.NotAllow);
    }

    public bool HasModuleAccess(string moduleCode)
    {
        // With no active modules and no tenant, licensing is not evaluated: privileged users pass,
        // and others pass when Modules is empty or lists the code, compared ignoring case.
        if (_activeUser.ActiveAppModules.Count == 0 && _activeUser.TenantId == Guid.Empty)
        {
            if (IsPrivileged)
            {
                return true;
            }

            return _activeUser.Modules.Count == 0 || _activeUser.Modules.Contains(moduleCode, StringComparer.OrdinalIgnoreCase);
        }

        var isLicensed = Permissions.IsModuleLicensed(moduleCode, _activeUser.ActiveAppModules);
        // Privileged users skip the RBAC check but still need the module to be licensed.
        if (IsPrivileged)
        {
            return isLicensed;
        }

        // An empty Modules list grants RBAC access to every module; a code starting with "CRM",
        // such as "CRMLeads", also passes when Modules holds "CRM".
        var hasRbacAccess = _activeUser.Modules.Count == 0 || _activeUser.Modules.Contains(moduleCode, StringComparer.OrdinalIgnoreCase) ||
                           (moduleCode.StartsWith("CRM", StringComparison.OrdinalIgnoreCase) && _activeUser.Modules.Contains("CRM", StringComparer.OrdinalIgnoreCase));
        return isLicensed && hasRbacAccess;
    }

    private static string? GetModuleFromPermissionCode(string permissionCode)
    {
        return Permissions.GetModuleFromPermissionKey(permissionCode);
    }

    public void LoadFromClaims(IEnumerable<Claim> claims)
    {
        // Materialized once because the claims are searched many times below.
        var claimList = claims.ToList();

        // Reset before reading so that a claim missing now does not keep an earlier grant;
        // RoleName, UserId, TenantId and UserName are not reset and keep their old values when
        // their claims are absent.
        _activeUser.StringPermissions.Clear();
        _activeUser.Modules.Clear();
        _activeUser.Roles.Clear();
        _activeUser.IsSuperAdmin = false;
        _activeUser.IsSystems = false;
        _activeUser.IsHostAdmin = false;

        // Takes the first claim of either type in claim order, rather than preferring IsSuperAdmin
        // over SuperAdmin.
        var superAdminClaim = claimList.FirstOrDefault(c => c.Type == "IsSuperAdmin" || c.Type == "SuperAdmin");
        if (superAdminClaim != null && bool.TryParse(superAdminClaim.Value, out var isSuperAdminVal))
        {
            _activeUser.IsSuperAdmin = isSuperAdminVal;
        }

        var systemsClaim = claimList.FirstOrDefault(c => c.Type == "IsSystems");
        if (systemsClaim != null && bool.TryParse(systemsClaim.Value, out var isSystemsVal))
        {
            _activeUser.IsSystems = isSystemsVal;
        }

        var hostAdminClaim = claimList.FirstOrDefault(c => c.Type == "IsHostAdmin");
        if (hostAdminClaim != null && bool.TryParse(hostAdminClaim.Value, out var isHostAdminVal))
        {
            _activeUser.IsHostAdmin = isHostAdminVal;
        }

        var roleNameClaim = claimList.FirstOrDefault(c => c.Type == "role_name")?.Value;
        if (!string.IsNullOrWhiteSpace(roleNameClaim))
        {
            _activeUser.RoleName = roleNameClaim;
        }

        var permClaims = claimList.Where(c => c.Type == "Permission");
        foreach (var pc in permClaims)
        {
            // Expects "code:Flags", such as "X:AllowRead"; a value with a second colon splits into
            // three parts and is skipped.
            var parts = pc.Value.Split(':');
            if (parts.Length == 2 && Enum.TryParse<PermissionFlags>(parts[1], out var flags))
            {
                _activeUser.StringPermissions[parts[0]] = flags;
            }
        }

        // Entries from the JSON dictionary are applied after the Permission claims, so they
        // overwrite the same code; the integers are cast to PermissionFlags without a range check.
        var permissionsJson = claimList.FirstOrDefault(c => c.Type == "permissions")?.Value;
        if (!string.IsNullOrEmpty(permissionsJson))
        {
            try
            {
                var jsonDict = JsonSerializer.Deserialize<Dictionary<string, int>>(permissionsJson);
                if (jsonDict != null)
                {
                    foreach (var kvp in jsonDict)
                    {
                        _activeUser.StringPermissions[kvp.Key] = (PermissionFlags)kvp.Value;
                    }
                }
            }
            catch
            {
                // Ignore JSON parsing errors
            }
        }

        var moduleClaims = claimList.Where(c => c.Type == "Module");
        foreach (var mc in moduleClaims)
        {
            _activeUser.Modules.Add(mc.Value);
        }

        // Non-GUID role values are skipped, and duplicates across the three claim types are all
        // added.
        var roleClaims = claimList.Where(c => c.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role" || c.Type == "Role" || c.Type == "role");
        foreach (var rc in roleClaims)
        {
            if (Guid.TryParse(rc.Value, out var roleId))
            {
                _activeUser.Roles.Add(roleId);
            }
        }

        var uidClaim = claimList.FirstOrDefault(c => c.Type == "uid" || c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value;
        // UserId and TenantId change only for a non-empty GUID; otherwise the previous value
        // stays.
        if (Guid.TryParse(uidClaim, out var uid) && uid != Guid.Empty)
        {
            _activeUser.UserId = uid;
        }

        var tidClaim = claimList.FirstOrDefault(c => c.Type == "tid" || c.Type == "TenantId" || c.Type == "http://schemas.microsoft.com/identity/claims/tenantid")?.Value;
        if (Guid.TryParse(tidClaim, out var tenantId) && tenantId != Guid.Empty)
        {
            _activeUser.TenantId = tenantId;
        }

        _activeUser.UserName = claimList.FirstOrDefault(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name" || c.Type == "name")?.Value ?? _activeUser.UserName;
        // Unlike UserName, FullName is reset to empty when its claim is missing.
        _activeUser.FullName = claimList.FirstOrDefault(c => c.Type == "FullName")?.Value ?? string.Empty;

        NotifyPermissionsChanged();
    }

    public bool CanRead(string permissionCode) => HasPermission(permissionCode, PermissionAction.Read);
    public bool CanCreate(string permissionCode) => HasPermission(permissionCode, PermissionAction.Create);
    public bool CanEdit(string permissionCode) => HasPermission(permissionCode, PermissionAction.Edit);
    public bool CanDelete(string permissionCode) => HasPermission(permissionCode, PermissionAction.Delete);
    public bool CanExport(string permissionCode) => HasPermission(permissionCode, PermissionAction.Export);
    public bool HasPermissions => _activeUser.StringPermissions.Count > 0 || IsPrivileged;
    /// <summary>
    /// Completes immediately; the data comes from LoadFromClaims or from a subclass override.
    /// </summary>
    public virtual Task LoadPermissionsAsync() => Task.CompletedTask;
}
