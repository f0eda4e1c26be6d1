/*
 * Tests the authorization core through its public members. PermissionService decisions are checked
 * against flags, licensed modules and role modules. ActiveUserLoader is checked filling an
 * ActiveUser from claims plus an injected permission cache reader. TwoFactorService output is
 * compared with a TOTP computed locally. AccountProfileClientService is run against a real
 * loopback HTTP server. The permission and loader tests each build a fresh ActiveUser, so the only
 * shared state is the static TenantId. The HTTP tests record every request in LoopbackApi.Seen, so
 * verb, path and JSON body can be asserted in call order after the calls finish.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Authorization.Core;
using Syrilix.Authorization.Core.Client;

namespace Syrilix.Tests;

public class AuthorizationCoreTests
{
    /// <summary>
    /// Generated once per test run; LicensedUser stamps it on each user so those users carry a
    /// tenant, unlike the bare user in the role-module test.
    /// </summary>
    private static readonly Guid TenantId = Guid.NewGuid();

    /// <summary>
    /// Builds a user with a tenant, a fresh user id and the given licence codes in
    /// ActiveAppModules; flags and role modules are left for each test to set.
    /// </summary>
    private static ActiveUser LicensedUser(params string[] licensedModules)
    {
        var user = new ActiveUser { TenantId = TenantId, UserId = Guid.NewGuid() };
        foreach (var m in licensedModules) user.ActiveAppModules.Add(m);
        return user;
    }

    // ---------- PermissionService ----------

    [Fact]
    public void PermissionService_ChecksFlagsAndTheModuleLicence()
    {
        var user = LicensedUser("ERP_INVENTORY");
        user.StringPermissions["ERP_INV_PRODUCT"] = PermissionFlags.AllowRead | PermissionFlags.AllowEdit;
        user.StringPermissions["ERP_SALES_ORDER"] = PermissionFlags.AllowRead;
        var service = new PermissionService(user);

        // The flags are AllowRead|AllowEdit, so Read and Edit pass and Delete fails, which shows
        // HasPermission tests individual flag bits.
        Assert.True(service.HasPermission("ERP_INV_PRODUCT", PermissionAction.Read));
        Assert.True(service.HasPermission("ERP_INV_PRODUCT", PermissionAction.Edit));
        Assert.False(service.HasPermission("ERP_INV_PRODUCT", PermissionAction.Delete));
        Assert.False(service.HasPermission("ERP_SALES_ORDER", PermissionAction.Read)); // SALES not licensed
        // The licence is stored as ERP_INVENTORY but access is asked with the short name
        // INVENTORY, and the test expects the two to match.
        Assert.True(service.HasModuleAccess("INVENTORY"));
        Assert.False(service.HasModuleAccess("SALES"));
        // Any passes on ERP_INV_PRODUCT alone; All fails because ERP_SALES_ORDER is blocked by its
        // missing licence despite its AllowRead flag.
        Assert.True(service.HasAnyPermission("ERP_SALES_ORDER", "ERP_INV_PRODUCT"));
        Assert.False(service.HasAllPermissions("ERP_SALES_ORDER", "ERP_INV_PRODUCT"));
    }

    [Fact]
    public void PermissionService_PrivilegedUserSkipsFlagsButNotTheLicence()
    {
        var user = LicensedUser("ERP_INVENTORY");
        user.IsSuperAdmin = true;
        var service = new PermissionService(user);

        // No flags are set at all, yet Delete and an all-of check that includes SYS_USER pass, so
        // the super-admin flag replaces the flag check.
        Assert.True(service.HasPermission("ERP_INV_PRODUCT", PermissionAction.Delete));
        Assert.True(service.HasAllPermissions("ERP_INV_PRODUCT", "SYS_USER"));
        // The super admin is still refused on ERP_SALES_ORDER, because its module is not licensed.
        Assert.False(service.HasPermission("ERP_SALES_ORDER", PermissionAction.Read));
        Assert.False(service.HasAnyPermission("ERP_SALES_ORDER"));
    }

    [Fact]
    public void PermissionService_WithoutTenantOrLicencesUsesTheRoleModules()
    {
        // No TenantId and no ActiveAppModules, so module access can come only from the role's
        // Modules list.
        var user = new ActiveUser { Modules = ["INVENTORY"] };
        var service = new PermissionService(user);

        Assert.True(service.HasModuleAccess("INVENTORY"));
        Assert.False(service.HasModuleAccess("SALES"));
    }

    [Fact]
    public void PermissionService_CrmRoleModuleOpensLicensedCrmSubmodules()
    {
        var user = LicensedUser("CRM");
        user.Modules = ["CRM"];
        // The CRM licence plus the CRM role module grants CRM_PRE; with the same licence but only
        // SALES as role module it is refused, so both are needed.
        Assert.True(new PermissionService(user).HasModuleAccess("CRM_PRE"));

        user.Modules = ["SALES"];
        Assert.False(new PermissionService(user).HasModuleAccess("CRM_PRE"));
    }

    [Fact]
    public void PermissionService_LoadFromClaimsReplacesPermissionsAndNotifies()
    {
        var user = new ActiveUser { IsSuperAdmin = true }; // the identity loaded before was a super admin
        user.StringPermissions["OLD"] = PermissionFlags.AllowRead;
        var service = new PermissionService(user);
        var changes = 0;
        // Counts events; the whole claim batch must raise PermissionsChanged exactly once, not
        // once per claim.
        service.PermissionsChanged += () => changes++;
        var uid = Guid.NewGuid();

        // Two permission formats are mixed: a single Permission claim in CODE:FlagName form and a
        // permissions claim holding a JSON object of code to numeric flags, whose 3 the test
        // expects to include Create.
        service.LoadFromClaims([
            new Claim("Permission", "SYS_COMPANY:AllowRead"),
            new Claim("permissions", "{\"SYS_USER\":3}"),
            new Claim("uid", uid.ToString()),
            new Claim("FullName", "Ana Pérez"),
        ]);

        Assert.Equal(1, changes);
        // OLD is gone, and SYS_COMPANY with only AllowRead refuses Create, which also shows the
        // earlier IsSuperAdmin no longer bypasses flags after the reload.
        Assert.False(service.HasPermission("OLD", PermissionAction.Read));
        Assert.True(service.HasPermission("SYS_COMPANY", PermissionAction.Read));
        Assert.False(service.HasPermission("SYS_COMPANY", PermissionAction.Create));
        Assert.True(service.HasPermission("SYS_USER", PermissionAction.Create));
        // The same claims also set identity fields: uid becomes UserId and FullName is copied as
        // given.
        Assert.Equal(uid, service.User.UserId);
        Assert.Equal("Ana Pérez", service.User.FullName);
    }

    // ---------- ActiveUserLoader ----------

    private sealed class RecordingCacheReader(Dictionary<string, PermissionFlags> result) : IUserPermissionCacheReader
    {
        /// <summary>
        /// Null until the loader calls the reader; modules are stored sorted so assertions don't
        /// depend on the set's order.
        /// </summary>
        public (Guid Tenant, Guid User, string[] Modules)? Call;

        /// <summary>
        /// Returns the canned dictionary whatever the arguments are.
        /// </summary>
        public Task<Dictionary<string, PermissionFlags>> GetUserPermissionsAsync(Guid tenantId, Guid userId, ISet<string> activeAppModules, CancellationToken ct = default)
        {
            Call = (tenantId, userId, activeAppModules.Order().ToArray());
            return Task.FromResult(result);
        }
    }

    /// <summary>
    /// Passing an authentication type makes the identity authenticated; the unauthenticated test
    /// builds its identity without one.
    /// </summary>
    private static ClaimsPrincipal Principal(params Claim[] claims) => new(new ClaimsIdentity(claims, "jwt"));

    [Fact]
    public async Task ActiveUserLoader_FillsTheUserFromClaimsAndTheCachedPermissions()
    {
        var uid = Guid.NewGuid();
        var tid = Guid.NewGuid();
        var role = Guid.NewGuid();
        var cache = new RecordingCacheReader(new() { ["ERP_INV_PRODUCT"] = PermissionFlags.AllowRead });
        var user = new ActiveUser();

        // Claims cover identity, tenant, name parts, one role GUID, the super-admin flag, one
        // audience and a comma-and-space separated module list.
        await new ActiveUserLoader(user, cache).LoadAsync(Principal(
            new Claim("uid", uid.ToString()), new Claim("tid", tid.ToString()), new Claim("tslug", "acme"),
            new Claim("name", "ana"), new Claim("email", "ana@acme.com"),
            new Claim("given_name", "Ana"), new Claim("family_name", "Pérez"),
            new Claim(ClaimTypes.Role, role.ToString()), new Claim("IsSuperAdmin", "true"),
            new Claim("aud", "ERP"), new Claim("active_modules", "ERP_INVENTORY, ERP_SALES")));

        Assert.Equal(uid, user.UserId);
        Assert.Equal(tid, user.TenantId);
        Assert.Equal("acme", user.TenantSlug);
        Assert.Equal("ana", user.UserName);
        Assert.Equal("ana@acme.com", user.Email);
        // FullName is built from given_name and family_name joined by a space, not taken from the
        // name claim.
        Assert.Equal("Ana Pérez", user.FullName);
        Assert.Equal([role], user.Roles);
        Assert.True(user.IsSuperAdmin);
        // The aud claim becomes the licensed app list.
        Assert.Equal(["ERP"], user.LicensedApps);
        Assert.Equal((tid, uid), (cache.Call!.Value.Tenant, cache.Call.Value.User));
        // The active_modules value is split on commas and trimmed before it reaches the reader,
        // and the dictionary the reader returns lands in StringPermissions.
        Assert.Equal(["ERP_INVENTORY", "ERP_SALES"], cache.Call.Value.Modules);
        Assert.Equal(PermissionFlags.AllowRead, user.StringPermissions["ERP_INV_PRODUCT"]);
    }

    [Fact]
    public async Task ActiveUserLoader_IgnoresAnUnauthenticatedPrincipal()
    {
        var user = new ActiveUser { UserName = "previo" };
        // The identity has no authentication type, so LoadAsync must leave the user untouched:
        // UserId stays empty and the earlier UserName survives.
        await new ActiveUserLoader(user).LoadAsync(new ClaimsPrincipal(new ClaimsIdentity([new Claim("uid", Guid.NewGuid().ToString())])));

        Assert.Equal(Guid.Empty, user.UserId);
        Assert.Equal("previo", user.UserName);
    }

    [Fact]
    public async Task ActiveUserLoader_ResolvedTenantWinsAndLicensedAppsBecomeModules()
    {
        var resolved = Guid.NewGuid();
        // A tenant override already on the user must win over the tid claim.
        var user = new ActiveUser { ResolvedTenantOverrideId = resolved };

        await new ActiveUserLoader(user).LoadAsync(Principal(
            new Claim("tid", Guid.NewGuid().ToString()), new Claim("aud", "ERP"), new Claim("aud", "crm")));

        Assert.Equal(resolved, user.TenantId);
        // Without an active_modules claim the aud values become the active modules, with their
        // case kept as sent.
        Assert.Equal(["ERP", "crm"], user.ActiveAppModules.Order(StringComparer.Ordinal));
    }

    [Fact]
    public async Task ActiveUserLoader_SkipsTheCacheWithoutUserOrTenant()
    {
        var cache = new RecordingCacheReader([]);
        // Only tid is present and no uid, so the loader must not query the cache at all.
        await new ActiveUserLoader(new ActiveUser(), cache).LoadAsync(Principal(new Claim("tid", Guid.NewGuid().ToString())));

        Assert.Null(cache.Call);
    }

    // ---------- TwoFactorService ----------

    private static byte[] FromBase32(string s)
    {
        // Standard base32 decoding: each character becomes 5 bits, trailing '=' is dropped, and
        // only whole bytes are cut, so 32 characters give 160 bits, which is 20 bytes.
        const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
        var bits = string.Concat(s.TrimEnd('=').Select(c => Convert.ToString(alphabet.IndexOf(c), 2).PadLeft(5, '0')));
        return Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
    }

    // RFC 6238 TOTP (HMAC-SHA1, 30 s, 6 digits), written here independently of the service.
    private static string Totp(string secretBase32, long step)
    {
        // HMAC needs the 8-byte counter big-endian, so it is reversed on little-endian machines.
        var counter = BitConverter.GetBytes(step);
        if (BitConverter.IsLittleEndian) Array.Reverse(counter);
        var hash = HMACSHA1.HashData(FromBase32(secretBase32), counter);
        // Dynamic truncation: the low 4 bits of the last hash byte choose an offset from 0 to 15,
        // and the 4 bytes there form a 31-bit integer with the top bit masked off.
        var offset = hash[^1] & 0x0F;
        var value = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
        // Keeps the last six decimal digits, zero-padded, so 42 becomes 000042.
        return (value % 1_000_000).ToString("D6");
    }

    /// <summary>
    /// Current 30-second step counted from the Unix epoch, the counter the service's codes are
    /// compared against.
    /// </summary>
    private static long CurrentStep => DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;

    [Fact]
    public void TwoFactorService_SetsUpASecretAndAcceptsItsCurrentCode()
    {
        var service = new TwoFactorService();

        var secret = service.GenerateSecretKey();
        var uri = service.GetQrCodeUri("Syrilix ERP", "ana@acme.com", secret);
        var png = Convert.FromBase64String(service.GenerateQrCodePngBase64(uri));

        // The secret must decode to 20 bytes, which is 32 base32 characters.
        Assert.Equal(20, FromBase32(secret).Length);
        // Label and issuer are percent-encoded, a space as %20 and @ as %40, while the secret
        // appears unchanged.
        Assert.Equal($"otpauth://totp/Syrilix%20ERP:ana%40acme.com?secret={secret}&issuer=Syrilix%20ERP&digits=6&period=30", uri);
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, png[..8]);
        // A code computed here independently of the service must be accepted.
        Assert.True(service.ValidateCode(secret, Totp(secret, CurrentStep)));
    }

    [Fact]
    public void TwoFactorService_RejectsMalformedWrongOrUnusableCodes()
    {
        var service = new TwoFactorService();
        var secret = service.GenerateSecretKey();
        var code = Totp(secret, CurrentStep);
        // Adds 5 to each digit modulo 10, so every digit changes; 123456 becomes 678901.
        var wrong = string.Concat(code.Select(c => (char)('0' + (c - '0' + 5) % 10)));

        // Empty input, five digits, a non-digit and a wrong code must all be refused, as must a
        // secret that isn't base32 even with the correct code.
        Assert.False(service.ValidateCode(secret, ""));
        Assert.False(service.ValidateCode(secret, code[..5]));
        Assert.False(service.ValidateCode(secret, "12a456"));
        Assert.False(service.ValidateCode(secret, wrong));
        Assert.False(service.ValidateCode("no es base32!", code));
    }

    // ---------- AccountProfileClientService ----------

    private sealed record SeenRequest(string Method, string Path, string Body);

    /// <summary>Minimal Kestrel app on 127.0.0.1:0 answering canned envelopes per "VERB /path".</summary>
    private sealed class LoopbackApi : IAsyncDisposable
    {
        /// <summary>
        /// Request log; the handler locks on it because requests may be served on different
        /// threads.
        /// </summary>
        private readonly WebApplication _app;
        public List<SeenRequest> Seen { get; } = [];
        /// <summary>
        /// Port 0 lets the OS pick a free port; the bound address is read from Urls once the app
        /// has started.
        /// </summary>
        public string BaseUrl => _app.Urls.First();

        private LoopbackApi(WebApplication app) => _app = app;

        public static async Task<LoopbackApi> StartAsync(Dictionary<string, string> answers)
        {
            // The slim builder and cleared logging providers keep the test host small and quiet.
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var api = new LoopbackApi(app);
            app.Run(async ctx =>
            {
                // The body is read in full so it can be recorded, even when it is empty.
                var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                // The key has the same shape as the answer keys, such as POST
                // /api/auth/2fa/verify; unknown keys get a 404 with no body.
                var key = $"{ctx.Request.Method} {ctx.Request.Path}";
                lock (api.Seen) api.Seen.Add(new SeenRequest(ctx.Request.Method, ctx.Request.Path, body));
                if (!answers.TryGetValue(key, out var json)) { ctx.Response.StatusCode = 404; return; }
                ctx.Response.ContentType = "application/json";
                await ctx.Response.WriteAsync(json);
            });
            await app.StartAsync();
            return api;
        }

        /// <summary>
        /// suffix lets a test use a base address that already ends in /api/.
        /// </summary>
        public HttpClient Client(string suffix = "/") => new() { BaseAddress = new Uri(BaseUrl + suffix) };

        public ValueTask DisposeAsync() => _app.DisposeAsync();
    }

    [Fact]
    public async Task AccountProfileClientService_SendsTheAccountCallsAndReadsTheEnvelope()
    {
        var userId = Guid.NewGuid();
        // Each canned answer is an envelope with status, message, data and sometimes error, keyed
        // by verb and path.
        await using var api = await LoopbackApi.StartAsync(new()
        {
            ["GET /api/auth/profile"] = $$"""{"status":true,"message":"ok","data":{"userId":"{{userId}}","userName":"ana","email":"ana@acme.com","twoFactorEnabled":true},"error":null}""",
            ["PUT /api/auth/profile"] = """{"status":true,"message":"Perfil guardado","data":{"firstName":"Ana"}}""",
            ["POST /api/auth/change-password"] = """{"status":true,"message":"Contraseña actualizada","data":true}""",
            ["POST /api/auth/2fa/setup"] = """{"status":true,"data":{"secretKey":"JBSWY3DPEHPK3PXP","qrCodeUri":"otpauth://totp/x","qrCodeImageBase64":"iVBORw0KGgo="}}""",
            ["POST /api/auth/2fa/verify"] = """{"status":false,"message":"Código inválido","data":false,"error":{"errorCode":"COMMON_INVALID_VERIFICATION_CODE","errorMessage":"Código inválido"}}""",
            ["POST /api/auth/2fa/disable"] = """{"status":true,"data":true}""",
        });
        var client = new AccountProfileClientService(api.Client());

        var profile = await client.GetMyProfileAsync();
        var updated = await client.UpdateMyProfileAsync(new UpdateUserProfileRequest { FirstName = "Ana", RowVersion = 7 });
        var changed = await client.ChangePasswordAsync(new AccountChangePasswordRequest("Vieja1!x", "Nueva1!x"));
        var setup = await client.SetupTwoFactorAsync();
        var verify = await client.VerifyTwoFactorSetupAsync(new VerifyTwoFactorSetupRequest { Code = "123456" });
        var disabled = await client.DisableTwoFactorAsync(new DisableTwoFactorRequest { Password = "Nueva1!x", Code = "654321" });

        // Calls are awaited one after another, so Seen is in call order.
        Assert.Equal(
            ["GET /api/auth/profile", "PUT /api/auth/profile", "POST /api/auth/change-password",
             "POST /api/auth/2fa/setup", "POST /api/auth/2fa/verify", "POST /api/auth/2fa/disable"],
            api.Seen.Select(r => $"{r.Method} {r.Path}"));
        // Empty bodies become a default JsonElement so array indexes stay aligned with the calls.
        var bodies = api.Seen.Select(r => r.Body == "" ? default : JsonDocument.Parse(r.Body).RootElement).ToArray();
        Assert.Equal("Ana", bodies[1].GetProperty("firstName").GetString());
        // The property names arrive camelCased, and RowVersion 7 arrives as a JSON number.
        Assert.Equal(7u, bodies[1].GetProperty("rowVersion").GetUInt32());
        Assert.Equal("Vieja1!x", bodies[2].GetProperty("currentPassword").GetString());
        Assert.Equal("Nueva1!x", bodies[2].GetProperty("newPassword").GetString());
        Assert.Equal("123456", bodies[4].GetProperty("code").GetString());
        Assert.Equal("Nueva1!x", bodies[5].GetProperty("password").GetString());
        Assert.Equal("654321", bodies[5].GetProperty("code").GetString());

        Assert.True(profile.Status);
        Assert.Equal("ok", profile.Message);
        Assert.Equal(userId, profile.Data!.UserId);
        Assert.True(profile.Data.TwoFactorEnabled);
        Assert.Equal("Ana", updated.Data!.FirstName);
        Assert.True(changed.Status && changed.Data);
        Assert.Equal("Contraseña actualizada", changed.Message);
        Assert.Equal("JBFHX9CSUMMI2IFV", setup.Data!.SecretKey);
        Assert.Equal("iVBORw0KGgo=", setup.Data.QrCodeImageBase64);
        // A status false envelope carrying an error object is handed back as data rather than
        // thrown.
        Assert.False(verify.Status);
        Assert.Equal("COMMON_INVALID_VERIFICATION_CODE", verify.Error!.ErrorCode);
        Assert.Equal("Código inválido", verify.Error.ErrorMessage);
        Assert.True(disabled.Status && disabled.Data);
    }

    [Fact]
    public async Task AccountProfileClientService_BaseAddressEndingInApiIsNotPrefixedTwice()
    {
        await using var api = await LoopbackApi.StartAsync(new() { ["GET /api/auth/profile"] = """{"status":true,"data":{"userName":"ana"}}""" });

        var profile = await new AccountProfileClientService(api.Client("/api/")).GetMyProfileAsync();

        // The base address already ends in /api/ yet the path holds a single /api, so the client
        // doesn't add the prefix again.
        Assert.Equal("/api/auth/profile", Assert.Single(api.Seen).Path);
        Assert.Equal("ana", profile.Data!.UserName);
    }

    [Fact]
    public async Task AccountProfileClientService_EmptyBodyGivesTheSpanishEmptyResponseError()
    {
        // The literal JSON null yields no envelope, which the client turns into the
        // NET_EMPTY_RESPONSE error.
        await using var api = await LoopbackApi.StartAsync(new() { ["POST /api/auth/change-password"] = "null" });

        var result = await new AccountProfileClientService(api.Client()).ChangePasswordAsync(new AccountChangePasswordRequest("a", "b"));

        Assert.False(result.Status);
        Assert.Equal("NET_EMPTY_RESPONSE", result.Error!.ErrorCode);
        Assert.Equal("El servidor devolvió una respuesta vacía.", result.Error.ErrorMessage);
    }

    [Fact]
    public async Task AccountProfileClientService_UnreachableServerBecomesAnErrorResponse()
    {
        // Binds a free port and releases it at once, so a connection to it is expected to be
        // refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var client = new AccountProfileClientService(new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/") });

        var result = await client.GetMyProfileAsync();

        Assert.False(result.Status);
        // The transport failure comes back as a failed envelope with a prefixed message instead of
        // an exception.
        Assert.StartsWith("Error al obtener el perfil: ", result.Message);
    }
}
