/*
 * Fills the shared ActiveUser that PermissionService checks against, taking its data from the
 * client's auth state, and then raises the permissions-changed notification. When CurrentUser is
 * set, its fields are copied in and the JWT only fills gaps: it can switch flags on, and it
 * supplies roles, a role name or modules when the user object left them empty. When there is no
 * user but there is a token, the decoded claims are passed to IActiveUserLoader. The notification
 * fires at the end whichever branch runs. The static Can extension is a shorthand over
 * HasPermission for components.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Models.Security.Authentication;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Cliente-side permission service that loads permissions from the auth state
/// and provides synchronous permission checks for UI components.
/// Extends the canonical PermissionService with client-specific state management.
/// </summary>
public class FrontendPermissionService : PermissionService, IPermissionService
{
    /// <summary>
    /// Source of CurrentUser and Token, which are read on every LoadPermissionsAsync call.
    /// </summary>
    private readonly IAuthStateService _authStateService;
    private readonly IActiveUserLoader _userLoader;

    public FrontendPermissionService(
        IAuthStateService authStateService,
        ActiveUser activeUser,
        IActiveUserLoader userLoader)
        : base(activeUser)
    {
        _authStateService = authStateService;
        _userLoader = userLoader;
    }

    public override async System.Threading.Tasks.Task LoadPermissionsAsync()
    {
        var user = _authStateService.CurrentUser;
        var token = _authStateService.Token;

        if (user != null)
        {
            // Every profile field is overwritten from the current user, so values left by an
            // earlier load do not survive a reload.
            ActiveUser.UserId = user.UserId;
            ActiveUser.TenantId = user.TenantId;
            ActiveUser.UserName = user.UserName;
            ActiveUser.FirstName = user.FirstName;
            ActiveUser.LastName = user.LastName;
            ActiveUser.FullName = user.FullName;
            ActiveUser.Email = user.Email;
            ActiveUser.RoleName = user.RoleName;
            ActiveUser.IsSuperAdmin = user.IsSuperAdmin;
            ActiveUser.IsSystems = user.IsSystems;
            ActiveUser.IsHostAdmin = user.IsHostAdmin;
            ActiveUser.SchemaName = user.SchemaName;

            // Permissions are cleared before they are refilled, so a permission dropped since the
            // last load goes away. Roles is replaced with a new list, copied from RoleIds or empty
            // when RoleIds is null.
            ActiveUser.StringPermissions.Clear();
            ActiveUser.Roles = user.RoleIds != null
                ? new List<Guid>(user.RoleIds)
                : new List<Guid>();

            if (user.Permissions != null)
            {
                foreach (var perm in user.Permissions)
                {
                    // Each permission value is cast to PermissionFlags without any range check.
                    ActiveUser.StringPermissions[perm.Key] = (PermissionFlags)perm.Value;
                }
            }

            ActiveUser.ActiveAppModules.Clear();
            if (user.ActiveAppModules != null)
            {
                foreach (var m in user.ActiveAppModules)
                {
                    ActiveUser.ActiveAppModules.Add(m);
                }
            }

            if (!string.IsNullOrEmpty(token))
            {
                try
                {
                    var handler = new JwtSecurityTokenHandler();
                    if (handler.CanReadToken(token))
                    {
                        var jwt = handler.ReadJwtToken(token);
                        // The |= operator means the token can only turn a flag on that the user
                        // object left false, never turn it off. Claim types match ignoring case
                        // and the value must be "true" ignoring case. For example, "superadmin" =
                        // "True" sets IsSuperAdmin.
                        ActiveUser.IsSuperAdmin |= jwt.Claims.Any(c =>
                            (string.Equals(c.Type, "IsSuperAdmin", StringComparison.OrdinalIgnoreCase) ||
                             string.Equals(c.Type, "SuperAdmin", StringComparison.OrdinalIgnoreCase)) &&
                             string.Equals(c.Value, "true", StringComparison.OrdinalIgnoreCase));

                        ActiveUser.IsSystems |= jwt.Claims.Any(c =>
                            string.Equals(c.Type, "IsSystems", StringComparison.OrdinalIgnoreCase) &&
                             string.Equals(c.Value, "true", StringComparison.OrdinalIgnoreCase));

                        ActiveUser.IsHostAdmin |= jwt.Claims.Any(c =>
                            string.Equals(c.Type, "IsHostAdmin", StringComparison.OrdinalIgnoreCase) &&
                             string.Equals(c.Value, "true", StringComparison.OrdinalIgnoreCase));

                        // Roles come from the token only when the user object gave none. Claims of
                        // type ClaimTypes.Role or "role" are read, and only values that parse as a
                        // Guid are kept, each added once. A value such as "admin" is skipped.
                        if (ActiveUser.Roles.Count == 0)
                        {
                            foreach (var c in jwt.Claims.Where(c => 
                                string.Equals(c.Type, System.Security.Claims.ClaimTypes.Role, StringComparison.OrdinalIgnoreCase) || 
                                string.Equals(c.Type, "role", StringComparison.OrdinalIgnoreCase)))
                            {
                                if (Guid.TryParse(c.Value, out var roleId) && !ActiveUser.Roles.Contains(roleId))
                                {
                                    ActiveUser.Roles.Add(roleId);
                                }
                            }
                        }

                        // The "role_name" claim is used only when RoleName is blank, and RoleName
                        // stays null if that claim is missing.
                        if (string.IsNullOrWhiteSpace(ActiveUser.RoleName))
                        {
                            ActiveUser.RoleName = jwt.Claims.FirstOrDefault(c => string.Equals(c.Type, "role_name", StringComparison.OrdinalIgnoreCase))?.Value;
                        }

                        if (ActiveUser.ActiveAppModules.Count == 0)
                        {
                            // Unlike the other claim lookups, "active_modules" is matched
                            // case-sensitively.
                            var activeModsClaim = jwt.Claims.FirstOrDefault(c => c.Type == "active_modules")?.Value;
                            if (!string.IsNullOrWhiteSpace(activeModsClaim))
                            {
                                // The claim is split on commas with entries trimmed and empty ones
                                // dropped. For example, " ERP, CRM ," gives "ERP" and "CRM".
                                foreach (var mod in activeModsClaim.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                                {
                                    ActiveUser.ActiveAppModules.Add(mod);
                                }
                            }

                            // Each non-blank JWT audience is added as a module too, even when the
                            // active_modules claim already supplied some.
                            foreach (var aud in jwt.Audiences)
                            {
                                if (!string.IsNullOrWhiteSpace(aud))
                                {
                                    ActiveUser.ActiveAppModules.Add(aud);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // keep current values if token decoding fails
                }
            }

            // A user with a non-empty UserId and no modules from either source gets "ERP" as a
            // default module.
            if (ActiveUser.ActiveAppModules.Count == 0 && ActiveUser.UserId != Guid.Empty)
            {
                ActiveUser.ActiveAppModules.Add("ERP");
            }
        }
        else if (!string.IsNullOrEmpty(token))
        {
            try
            {
                var handler = new JwtSecurityTokenHandler();
                if (handler.CanReadToken(token))
                {
                    var jwt = handler.ReadJwtToken(token);
                    // Token claims are wrapped in a ClaimsIdentity with authentication type "jwt",
                    // and the loader fills ActiveUser from that principal. Any exception from
                    // parsing or loading is swallowed and the method carries on.
                    var principal = new System.Security.Claims.ClaimsPrincipal(new System.Security.Claims.ClaimsIdentity(jwt.Claims, "jwt"));
                    await _userLoader.LoadAsync(principal);
                }
            }
            catch
            {
            }
        }

        // Raised on every path, including when there is neither a user nor a token, so listeners
        // refresh after each call.
        OnPermissionsLoaded();
    }

    private void OnPermissionsLoaded()
    {
        NotifyPermissionsChanged();
    }
}

/// <summary>
/// Extension methods for IPermissionService to provide richer permission checks in Blazor components.
/// </summary>
public static class PermissionServiceExtensions
{
    /// <summary>
    /// Shorthand for HasPermission with PermissionAction.
    /// </summary>
    public static bool Can(this IPermissionService permissionService, string permissionCode, PermissionAction access)
    {
        // Forwards to HasPermission with the same code and access value.
        return permissionService.HasPermission(permissionCode, access);
    }
}
