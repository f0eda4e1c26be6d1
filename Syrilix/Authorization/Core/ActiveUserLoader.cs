/*
 * Fills a shared ActiveUser from an authenticated ClaimsPrincipal: identity, tenant, names,
 * licensed apps, role GUIDs, privilege flags and active modules. Each value is read from one or
 * more accepted claim types, and the first one present wins. When a permission cache reader was
 * supplied and both the user and tenant ids are known, it ends by loading string permissions for
 * the active modules, so LoadAsync must run before anything reads ActiveUser.StringPermissions. An
 * unauthenticated principal leaves the ActiveUser untouched.
 */
using System.Security.Claims;
using Syrilix.Authorization.Contracts;

namespace Syrilix.Authorization.Core;

public class ActiveUserLoader : IActiveUserLoader
{
    private readonly ActiveUser _activeUser;
    /// <summary>
    /// Optional; without it LoadAsync never sets StringPermissions.
    /// </summary>
    private readonly IUserPermissionCacheReader? _permissionCacheReader;

    public ActiveUserLoader(ActiveUser activeUser, IUserPermissionCacheReader? permissionCacheReader = null)
    {
        _activeUser = activeUser;
        _permissionCacheReader = permissionCacheReader;
    }

    public async Task LoadAsync(ClaimsPrincipal principal, CancellationToken ct = default)
    {
        if (principal.Identity?.IsAuthenticated != true)
        {
            return;
        }

        // Falls back to Guid.Empty when neither claim holds a parseable GUID, and an empty id
        // later blocks the permission lookup.
        _activeUser.UserId = GetGuidClaim(principal, "uid") ?? GetGuidClaim(principal, ClaimTypes.NameIdentifier) ?? Guid.Empty;

        // A resolved tenant override wins over any tenant claim; if neither gives a non-empty
        // GUID, TenantId keeps whatever value it already had.
        if (_activeUser.ResolvedTenantOverrideId is Guid tenant && tenant != Guid.Empty)
        {
            _activeUser.TenantId = tenant;
        }
        else
        {
            var activeTenantId = GetGuidClaim(principal, "tid") 
                              ?? GetGuidClaim(principal, "TenantId") 
                              ?? GetGuidClaim(principal, "http://schemas.microsoft.com/identity/claims/tenantid");
            if (activeTenantId != null && activeTenantId != Guid.Empty)
            {
                _activeUser.TenantId = activeTenantId.Value;
            }
        }

        _activeUser.TenantSlug = principal.FindFirst("tslug")?.Value ?? principal.FindFirst("TenantSlug")?.Value;
        _activeUser.UserName = principal.FindFirst("name")?.Value
            ?? principal.FindFirst("unique_name")?.Value
            ?? principal.FindFirst(ClaimTypes.Name)?.Value
            ?? principal.Identity.Name
            ?? principal.FindFirst("email")?.Value
            ?? principal.FindFirst(ClaimTypes.Email)?.Value
            ?? string.Empty;
        _activeUser.Email = principal.FindFirst("email")?.Value ?? principal.FindFirst(ClaimTypes.Email)?.Value;
        _activeUser.FirstName = principal.FindFirst("given_name")?.Value;
        _activeUser.LastName = principal.FindFirst("family_name")?.Value;
        // With no FullName claim, a given name alone yields just that name, because the trailing
        // space is trimmed; with neither name the result is an empty string.
        _activeUser.FullName = principal.FindFirst("FullName")?.Value ?? (_activeUser.FirstName + " " + _activeUser.LastName).Trim();

        var audClaims = principal.FindAll("aud").Select(c => c.Value);
        _activeUser.LicensedApps = audClaims.Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        var rolesClaims = principal
            .FindAll(ClaimTypes.Role)
            .Concat(principal.FindAll("role"))
            .Select(c => c.Value)
            .Distinct();

        // Role values that are not GUIDs are dropped, so a role claim such as "admin" never
        // reaches Roles; duplicates were already removed as strings above.
        _activeUser.Roles = rolesClaims
            .Select(r => Guid.TryParse(r, out var guid) ? guid : Guid.Empty)
            .Where(g => g != Guid.Empty)
            .ToList();

        _activeUser.RoleName = principal.FindFirst("role_name")?.Value ?? string.Join(", ", _activeUser.Roles);

        _activeUser.IsSystems = GetBoolClaim(principal, "IsSystems");
        _activeUser.IsHostAdmin = GetBoolClaim(principal, "IsHostAdmin");
        _activeUser.IsSuperAdmin = GetBoolClaim(principal, "IsSuperAdmin") || GetBoolClaim(principal, "SuperAdmin");
        _activeUser.SchemaName = principal.FindFirst("schema_name")?.Value;
        _activeUser.HardwareId = principal.FindFirst("hid")?.Value;
        _activeUser.SessionId = GetGuidClaim(principal, "sid");

        var activeModulesStr = principal.FindFirst("active_modules")?.Value;
        // Modules already on the ActiveUser take priority; the claim is split on commas, so "A,
        // B,," gives "A" and "B".
        if (!string.IsNullOrEmpty(activeModulesStr) && _activeUser.ActiveAppModules.Count == 0)
        {
            foreach (var mod in activeModulesStr.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                _activeUser.ActiveAppModules.Add(mod.Trim());
            }
        }

        // If the list is still empty, each licensed app (an aud value) counts as an active module.
        if (_activeUser.ActiveAppModules.Count == 0 && _activeUser.LicensedApps.Count > 0)
        {
            foreach (var app in _activeUser.LicensedApps)
            {
                _activeUser.ActiveAppModules.Add(app);
            }
        }

        _activeUser.ImpersonatorUserId = GetGuidClaim(principal, "ImpersonatorUserId");

        // The cache lookup needs both ids, and its result replaces StringPermissions wholesale.
        if (_permissionCacheReader != null && _activeUser.TenantId != Guid.Empty && _activeUser.UserId != Guid.Empty)
        {
            _activeUser.StringPermissions = await _permissionCacheReader.GetUserPermissionsAsync(
                _activeUser.TenantId,
                _activeUser.UserId,
                _activeUser.ActiveAppModules,
                ct);
        }
    }

    private static Guid? GetGuidClaim(ClaimsPrincipal principal, string type)
    {
        var claim = principal.FindFirst(type);
        // Only the first claim of the type is checked; a missing or non-GUID value gives null.
        return claim != null && Guid.TryParse(claim.Value, out var guid) ? guid : null;
    }

    private static bool GetBoolClaim(ClaimsPrincipal principal, string type)
    {
        var claim = principal.FindFirst(type);
        // True only when the first claim parses as true, which bool.TryParse does regardless of
        // case; missing or unparsable values give false.
        return claim != null && bool.TryParse(claim.Value, out var val) && val;
    }
}
