using System.Security.Claims;
using Syrilix.Authorization.Contracts;

namespace Syrilix.Tests;

public class AuthorizationContractsTests
{
    private const string Secret = "test-signing-secret";

    // ---------- PasswordPolicy ----------

    [Theory]
    [InlineData(null, "La contraseña es requerida.")]
    [InlineData("Ab1!xyz", "Debe tener al menos 8 caracteres.")]
    [InlineData("abcdefg1!", "Debe incluir al menos una mayúscula.")]
    [InlineData("ABCDEFG1!", "Debe incluir al menos una minúscula.")]
    [InlineData("Abcdefgh!", "Debe incluir al menos un número.")]
    [InlineData("Abcdefg12", "Debe incluir al menos un caracter especial.")]
    [InlineData("Abcdefg1!", null)]
    public void PasswordPolicy_Validate_ReportsFirstBrokenRule(string? password, string? expected)
    {
        // Each row breaks exactly one rule that the rows above it satisfy, so the message shows
        // which check runs first. Null reports the missing password before any length check.
        Assert.Equal(expected, PasswordPolicy.Validate(password));
        // Validate and IsValid must agree: a null message means valid.
        Assert.Equal(expected is null, PasswordPolicy.IsValid(password));
    }

    // ---------- PasswordChangeGuard ----------

    [Fact]
    public void PasswordChangeGuard_ReadsClaimAndTracksRotation()
    {
        // The claim value is "True", the form bool.ToString gives.
        var flagged = new ClaimsPrincipal(new ClaimsIdentity([new Claim(PasswordChangeGuard.ClaimType, "True")]));
        Assert.True(PasswordChangeGuard.TokenRequiresPasswordChange(flagged));
        Assert.False(PasswordChangeGuard.TokenRequiresPasswordChange(new ClaimsPrincipal(new ClaimsIdentity())));
        Assert.False(PasswordChangeGuard.TokenRequiresPasswordChange(null));

        var userId = Guid.NewGuid();
        // Rotation state is kept per user id across calls, so each test uses a fresh Guid. Clear
        // marks the user as rotated and Mark undoes it.
        PasswordChangeGuard.ClearPasswordChangeRequired(userId);
        Assert.True(PasswordChangeGuard.IsKnownRotated(userId));
        PasswordChangeGuard.MarkPasswordChangeRequired(userId);
        Assert.False(PasswordChangeGuard.IsKnownRotated(userId));

        // Guid.Empty is never recorded as rotated.
        PasswordChangeGuard.ClearPasswordChangeRequired(Guid.Empty);
        Assert.False(PasswordChangeGuard.IsKnownRotated(Guid.Empty));
    }

    /// <summary>
    /// Allowed paths match exactly, ignoring case and a trailing slash. "/health" passes but
    /// "/api/health" and sub-paths do not.
    /// </summary>
    [Theory]
    [InlineData("/api/auth/change-password", true)]
    [InlineData("/API/Auth/Logout/", true)]
    [InlineData("/health", true)]
    [InlineData("/api/health", false)]
    [InlineData("/api/auth/change-password/extra", false)]
    [InlineData(null, false)]
    public void PasswordChangeGuard_IsAllowedPath(string? path, bool expected)
    {
        Assert.Equal(expected, PasswordChangeGuard.IsAllowedPath(path));
    }

    // ---------- TwoFactorChallengeGuard ----------

    [Fact]
    public void TwoFactorChallenge_IssuedTokenValidatesForItsUser()
    {
        var userId = Guid.NewGuid();
        string token = TwoFactorChallengeGuard.IssueChallengeToken(userId, Secret);

        Assert.True(TwoFactorChallengeGuard.ValidateChallengeAndCheckLockout(userId, token, Secret, out string error));
        Assert.Equal(string.Empty, error);
    }

    [Fact]
    public void TwoFactorChallenge_RejectsBadTokensWithTheirCause()
    {
        var userId = Guid.NewGuid();
        string token = TwoFactorChallengeGuard.IssueChallengeToken(userId, Secret);
        string Check(Guid id, string? t, string secret)
        {
            Assert.False(TwoFactorChallengeGuard.ValidateChallengeAndCheckLockout(id, t, secret, out string error));
            return error;
        }

        Assert.Contains("inválida o ausente", Check(userId, null, Secret));
        Assert.Contains("inválida o ausente", Check(Guid.Empty, token, Secret));
        // Without dots the token cannot be split into its parts.
        Assert.Contains("malformado", Check(userId, token.Replace(".", ""), Secret));
        // Keeps everything up to and including the last dot, leaving the final part empty.
        Assert.Contains("malformado", Check(userId, token[..(token.LastIndexOf('.') + 1)], Secret));
        // A wrong secret and a tampered token give the same generic message. Only a correctly
        // signed token reaches the user and expiry checks.
        Assert.Equal("Token de desafío 2FA inválido.", Check(userId, token, "other-secret"));
        Assert.Equal("Token de desafío 2FA inválido.", Check(userId, "x" + token, Secret));
        Assert.Contains("no corresponde al usuario", Check(Guid.NewGuid(), token, Secret));

        // A negative lifetime issues a token that is already expired.
        string expired = TwoFactorChallengeGuard.IssueChallengeToken(userId, Secret, TimeSpan.FromMinutes(-1));
        Assert.Contains("ha expirado", Check(userId, expired, Secret));
    }

    [Fact]
    public void TwoFactorChallenge_FiveFailuresLockOutUntilSuccessIsRecorded()
    {
        var userId = Guid.NewGuid();
        string token = TwoFactorChallengeGuard.IssueChallengeToken(userId, Secret);

        // Failures are counted per user. Four still allow validation.
        for (int i = 0; i < 4; i++)
            TwoFactorChallengeGuard.RecordTwoFactorOutcome(userId, false);
        Assert.True(TwoFactorChallengeGuard.ValidateChallengeAndCheckLockout(userId, token, Secret, out _));

        // The fifth failure locks the user for 15 minutes.
        TwoFactorChallengeGuard.RecordTwoFactorOutcome(userId, false);
        Assert.False(TwoFactorChallengeGuard.ValidateChallengeAndCheckLockout(userId, token, Secret, out string error));
        Assert.Contains("bloqueada temporalmente", error);
        Assert.Contains("15 minuto(s)", error);

        // A recorded success lifts the lockout.
        TwoFactorChallengeGuard.RecordTwoFactorOutcome(userId, true);
        Assert.True(TwoFactorChallengeGuard.ValidateChallengeAndCheckLockout(userId, token, Secret, out _));
    }

    /// <summary>
    /// The requested URL is cut to its origin and kept only if it matches the fallback or an extra
    /// origin, compared without case. The matched extra origin comes back lowercased. A different
    /// port or scheme falls back. Localhost needs allowLocalhost. A fallback that is not an
    /// absolute URL yields "".
    /// </summary>
    [Theory]
    [InlineData("https://app.syrilix.com/reset?t=1", "https://app.syrilix.com/", null, false, "https://app.syrilix.com")]
    [InlineData("https://evil.example/reset", "https://app.syrilix.com/", null, false, "https://app.syrilix.com")]
    [InlineData("https://app.syrilix.com:8443/reset", "https://app.syrilix.com", null, false, "https://app.syrilix.com")]
    [InlineData("ftp://app.syrilix.com/reset", "https://app.syrilix.com", null, false, "https://app.syrilix.com")]
    [InlineData(null, "https://app.syrilix.com", null, false, "https://app.syrilix.com")]
    [InlineData("https://portal.syrilix.com/x", "https://app.syrilix.com", "https://PORTAL.syrilix.com/", false, "https://portal.syrilix.com")]
    [InlineData("http://localhost:5173/reset", "https://app.syrilix.com", null, true, "http://localhost:5173")]
    [InlineData("http://localhost:5173/reset", "https://app.syrilix.com", null, false, "https://app.syrilix.com")]
    [InlineData("https://evil.example/reset", "OVERRIDE_VIA_ENV_VAR", "OVERRIDE_VIA_ENV_VAR", false, "")]
    public void TwoFactorChallenge_ResolveSafeClientUrl_KeepsToKnownOrigins(
        string? requested, string fallback, string? extraOrigin, bool allowLocalhost, string expected)
    {
        // A null extra origin is passed as a null array, not as an array holding null.
        string[]? extra = extraOrigin is null ? null : [extraOrigin];
        Assert.Equal(expected, TwoFactorChallengeGuard.ResolveSafeClientUrl(requested, fallback, extra, allowLocalhost));
    }

    // ---------- Permissions ----------

    [Fact]
    public void Permissions_ListsAndCategorizesEveryKey()
    {
        var all = Permissions.GetAll();
        Assert.Contains(Permissions.System.User, all);
        Assert.Contains(Permissions.ERP.Sales.Sale, all);
        Assert.Contains(Permissions.CRM.PreSale.Lead, all);
        Assert.Contains(Permissions.Sentinel.Ai, all);

        var categories = Permissions.GetCategorizedPermissions();
        Assert.Contains(Permissions.System.User, categories["System"]);
        Assert.Contains(Permissions.ERP.Sales.Sale, categories["ERP.Sales"]);
        Assert.Contains(Permissions.CRM.Settings.Tag, categories["CRM.Settings"]);
        // ERP keys go only into sub-categories such as "ERP.Sales", never a bare "ERP".
        Assert.False(categories.ContainsKey("ERP"));
        // Every key lands in exactly one category, so the category sizes add up to the full list.
        Assert.Equal(all.Count, categories.Values.Sum(v => v.Count));
    }

    /// <summary>
    /// Category comes from the key prefix, ignoring case. "sys_payment_prov" goes to ERP.Sales
    /// despite its SYS prefix. Unknown or empty keys fall back to System.
    /// </summary>
    [Theory]
    [InlineData("ERP_SALES_SALE", "ERP.Sales")]
    [InlineData("sys_payment_prov", "ERP.Sales")]
    [InlineData("ERP_INV_NEW_THING", "ERP.Inventory")]
    [InlineData("CRM_SYS_NEW", "CRM.Settings")]
    [InlineData("CRM_OTHER", "CRM")]
    [InlineData("CM_NEW", "CM")]
    [InlineData("SENTINEL_NEW", "Sentinel")]
    [InlineData("UNKNOWN_KEY", "System")]
    [InlineData("", "System")]
    public void Permissions_GetCategoryForPermissionKey(string key, string expected)
    {
        Assert.Equal(expected, Permissions.GetCategoryForPermissionKey(key));
    }

    /// <summary>
    /// Both "_" and "." separate parts, ignoring case. Specific prefixes such as SENTINEL_VMS win
    /// over their parent. SYS keys and blank keys have no module.
    /// </summary>
    [Theory]
    [InlineData("ERP_PROD_ORDER", "PRODUCTION")]
    [InlineData("ERP.Inventory.Product", "INVENTORY")]
    [InlineData("erp_sales_sale", "SALES")]
    [InlineData("CRM_AUTO_RULE", "CRM_AUTOMATION")]
    [InlineData("CRM_SYS_TAG", "CRM_SETTINGS")]
    [InlineData("CRM_OTHER", "CRM")]
    [InlineData("CM_STUDIO", "CM")]
    [InlineData("SENTINEL_VMS", "SENTINEL_VMS")]
    [InlineData("SENTINEL_OTHER", "SENTINEL")]
    [InlineData("SYS_USER", null)]
    [InlineData(" ", null)]
    public void Permissions_GetModuleFromPermissionKey(string key, string? expected)
    {
        Assert.Equal(expected, Permissions.GetModuleFromPermissionKey(key));
    }

    /// <summary>
    /// A root licence (ERP, CRM, SENTINEL) covers all its sub-modules only while no sibling
    /// sub-module licence is present. "ERP,SALES" no longer opens INVENTORY. A root module passes
    /// when any of its sub-modules is licensed. ERP_/CRM_ prefixed and alias codes also match, ALL
    /// opens everything, and an empty list opens nothing.
    /// </summary>
    [Theory]
    [InlineData("INVENTORY", "ERP", true)]
    [InlineData("INVENTORY", "ERP,SALES", false)]
    [InlineData("INVENTORY", "ERP_INVENTORY", true)]
    [InlineData("SALES", "sales", true)]
    [InlineData("ERP", "ALL", true)]
    [InlineData("ERP", "PURCHASES", true)]
    [InlineData("CRM_PRE", "CRM", true)]
    [InlineData("CRM_PRE", "CRM,CRM_SUP", false)]
    [InlineData("CRM_INV", "CRM_GEN_SALES", true)]
    [InlineData("CRM_SETTINGS", "CRM_SYS", true)]
    [InlineData("SENTINEL_CAMERAS", "SENTINEL_VMS", true)]
    [InlineData("SENTINEL_VMS", "SENTINEL", true)]
    [InlineData("SENTINEL_VMS", "SENTINEL,SENTINEL_AI", false)]
    [InlineData("HR", "ERP", false)]
    [InlineData("ERP", "", false)]
    public void Permissions_IsModuleLicensed(string module, string licensed, bool expected)
    {
        // RemoveEmptyEntries turns "" into an empty list rather than one empty code.
        var modules = licensed.Split(',', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(expected, Permissions.IsModuleLicensed(module, modules));
    }

    [Fact]
    public void Permissions_IsPermissionLicensed_FollowsTheKeysModule()
    {
        // System keys need no licence, even with a null list. Module keys with a null list are
        // unlicensed.
        Assert.True(Permissions.IsPermissionLicensed(Permissions.System.User, null));
        Assert.False(Permissions.IsPermissionLicensed(Permissions.ERP.Sales.Sale, null));
        Assert.False(Permissions.IsPermissionLicensed(Permissions.ERP.Sales.Sale, ["ERP_INVENTORY"]));
        Assert.True(Permissions.IsPermissionLicensed(Permissions.ERP.Sales.Sale, ["ERP_SALES"]));
    }

    /// <summary>
    /// System and tenant (any case) map to no module. ERP.X maps to X upper-cased and known CRM
    /// categories to their codes. Other CRM categories map to CRM, other dotted names to their last
    /// segment upper-cased, and a single word to itself upper-cased.
    /// </summary>
    [Theory]
    [InlineData("System", null)]
    [InlineData("tenant", null)]
    [InlineData("ERP", "ERP")]
    [InlineData("ERP.Production", "PRODUCTION")]
    [InlineData("erp.sales", "SALES")]
    [InlineData("CRM.PreSale", "CRM_PRE")]
    [InlineData("CRM.Other", "CRM")]
    [InlineData("Foo.Bar", "BAR")]
    [InlineData("Custom", "CUSTOM")]
    [InlineData("", null)]
    public void Permissions_GetModuleFromCategory(string category, string? expected)
    {
        Assert.Equal(expected, Permissions.GetModuleFromCategory(category));
    }

    /// <summary>
    /// A known key wins over the action, then a known action. Otherwise underscores become spaces
    /// and words are title-cased, and empty stays empty.
    /// </summary>
    [Theory]
    [InlineData("SYS_USER", "ignored", "Usuarios")]
    [InlineData("UNKNOWN", "PROD_ORDER", "Órdenes de Producción")]
    [InlineData("UNKNOWN", "MY_NEW_ACTION", "My New Action")]
    [InlineData("UNKNOWN", "", "")]
    public void Permissions_GetFriendlyName(string key, string action, string expected)
    {
        Assert.Equal(expected, Permissions.GetFriendlyName(key, action));
    }

    // ---------- AppModules ----------

    [Theory]
    [InlineData("crm_pre", true, false)]
    [InlineData("CRM_SYS", true, false)]
    [InlineData("CRM_GEN_SUPPORT", true, false)]
    [InlineData("CRM.Lead", true, false)]
    [InlineData("CRM", false, true)]
    [InlineData(" crm_real_estate ", false, true)]
    [InlineData("CRM_OTHER", false, false)]
    [InlineData(null, false, false)]
    public void AppModules_ClassifiesCrmCodes(string? code, bool granular, bool rootOrNiche)
    {
        // Codes are trimmed and compared without case. CRM_OTHER and null are neither granular nor
        // root/niche.
        Assert.Equal(granular, AppModules.IsGranularCrmSubmodule(code));
        Assert.Equal(rootOrNiche, AppModules.IsCrmRootOrNiche(code));
    }

    /// <summary>
    /// Bare ERP sub-module names (inventory, HR) map to ERP. SYS_ keys and null have no parent app.
    /// </summary>
    [Theory]
    [InlineData("inventory", "ERP")]
    [InlineData("HR", "ERP")]
    [InlineData("ERP_STORE", "ERP")]
    [InlineData("ERP.Custom", "ERP")]
    [InlineData("CRM_PRE", "CRM")]
    [InlineData(" cm_studio ", "CM")]
    [InlineData("SENTINEL_VMS", "SENTINEL")]
    [InlineData("COMMUNITY", "COMMUNITY")]
    [InlineData("SYS_USER", null)]
    [InlineData(null, null)]
    public void AppModules_ResolveParentAppCode(string? code, string? expected)
    {
        Assert.Equal(expected, AppModules.ResolveParentAppCode(code));
    }

    /// <summary>
    /// The app is inferred from the key prefix only. SYS_, TENANT_ and ADMIN_ map to ADMIN, and a
    /// bare module name such as INVENTORY gives null.
    /// </summary>
    [Theory]
    [InlineData("erp_inv_read", "ERP")]
    [InlineData("CRM.Lead", "CRM")]
    [InlineData("CM_DRAFTS", "CM")]
    [InlineData("SENTINEL_AI", "SENTINEL")]
    [InlineData("SYS_USER", "ADMIN")]
    [InlineData("TENANT_LOG", "ADMIN")]
    [InlineData("ADMIN_X", "ADMIN")]
    [InlineData("INVENTORY", null)]
    [InlineData("", null)]
    public void AppModules_InferAppCodeFromPermissionKey(string? key, string? expected)
    {
        Assert.Equal(expected, AppModules.InferAppCodeFromPermissionKey(key));
    }

    // ---------- ActiveUser ----------

    private enum Menu { ERP_SALES_SALE, SYS_USER }

    [Fact]
    public void ActiveUser_Can_ChecksGrantedFlagsPerKey()
    {
        var user = new ActiveUser
        {
            StringPermissions = { [Permissions.ERP.Sales.Sale] = PermissionFlags.AllowRead | PermissionFlags.AllowCreate }
        };

        Assert.True(user.CanRead(Permissions.ERP.Sales.Sale));
        // The enum overloads look up the member name, so Menu.ERP_SALES_SALE reaches the same
        // entry as the string key.
        Assert.True(user.CanCreate(Menu.ERP_SALES_SALE));
        Assert.False(user.CanEdit(Permissions.ERP.Sales.Sale));
        Assert.False(user.CanDelete(Menu.ERP_SALES_SALE));
        Assert.False(user.CanExport(Permissions.ERP.Sales.Sale));
        // Combined flags require every flag to be granted.
        Assert.False(user.Can(Permissions.ERP.Sales.Sale, PermissionFlags.AllowRead | PermissionFlags.AllowEdit));
        Assert.False(user.CanRead(Menu.SYS_USER));
        Assert.False(user.CanBypassRowSecurity);
    }

    /// <summary>
    /// Any one of the three privilege flags grants every action and row-security bypass without any
    /// StringPermissions.
    /// </summary>
    [Theory]
    [InlineData(true, false, false)]
    [InlineData(false, true, false)]
    [InlineData(false, false, true)]
    public void ActiveUser_FullPrivilegeBypassesPermissions(bool superAdmin, bool systems, bool hostAdmin)
    {
        var user = new ActiveUser { IsSuperAdmin = superAdmin, IsSystems = systems, IsHostAdmin = hostAdmin };

        Assert.True(user.CanDelete("ANY_KEY"));
        Assert.True(user.Can(Menu.SYS_USER, PermissionFlags.AllowExport | PermissionFlags.AllowEdit));
        Assert.True(user.CanBypassRowSecurity);
    }
}
