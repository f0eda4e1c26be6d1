// Stand-in for the Syrilix ERP API and Admin API, which this repository doesn't hold: accounts and auth/*.
// The users come from appsettings.json (Stub:Users); login issues an HS256 JWT with the claims the clients
// decode (ActiveUserLoader, PermissionService.LoadFromClaims, FrontendPermissionService) plus a rotating
// refresh token; two-factor accounts are checked with RFC 6238 TOTP against their configured secret.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public sealed class UserConfig
{
    public Guid Id { get; set; }
    public string UserName { get; set; } = "";
    public string Password { get; set; } = "";
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? Tenant { get; set; }
    public List<Guid> RoleIds { get; set; } = [];
    public string? RoleName { get; set; }
    public bool IsSuperAdmin { get; set; }
    public bool IsSystems { get; set; }
    public bool IsHostAdmin { get; set; }
    public List<string> Modules { get; set; } = [];
    public Dictionary<string, int> Permissions { get; set; } = [];
    public bool TwoFactor { get; set; }
    public string? TotpSecret { get; set; }
    public bool PasswordChangeRequired { get; set; }
}

public sealed class TenantConfig
{
    public Guid Id { get; set; }
    public string Slug { get; set; } = "";
    public string Name { get; set; } = "";
    public string? Schema { get; set; }
}

public sealed class Auth
{
    public sealed class Account(UserConfig config)
    {
        public UserConfig C { get; } = config;
        public string Password { get; set; } = config.Password;
        public bool TwoFactor { get; set; } = config.TwoFactor;
        public string? Secret { get; set; } = config.TotpSecret;
        public JsonObject Profile { get; } = new();
        public string FullName => $"{C.FirstName} {C.LastName}".Trim();
    }

    public sealed class Session
    {
        public Guid Id { get; } = Guid.NewGuid();
        public required Guid UserId { get; init; }
        public string? HardwareId { get; init; }
        public DateTime CreatedAt { get; } = DateTime.UtcNow;
        public DateTime LastActivityAt { get; set; } = DateTime.UtcNow;
        public DateTime ExpiresAt { get; set; }
        public bool Revoked { get; set; }
    }

    public sealed record Principal(Account User, Session Session);

    private readonly byte[] _key;
    private readonly string _issuer;
    private readonly int _minutes;
    private readonly List<Account> _accounts;
    private readonly Dictionary<Guid, Session> _sessions = [];
    private readonly Dictionary<string, Guid> _refreshTokens = [];
    private readonly Dictionary<string, (Guid User, DateTime Expires)> _challenges = [];
    private readonly Dictionary<string, (string Code, DateTime Expires)> _resetCodes = new(StringComparer.OrdinalIgnoreCase);

    public Auth(IConfigurationSection stub)
    {
        _key = Encoding.UTF8.GetBytes(stub["JwtKey"] ?? "syrilix-stub-signing-key-only-for-local-tests-0123456789");
        _issuer = stub["JwtIssuer"] ?? "Syrilix.Stub";
        _minutes = int.TryParse(stub["TokenMinutes"], out var m) ? m : 60;
        Tenants = stub.GetSection("Tenants").Get<List<TenantConfig>>() ?? [];
        _accounts = (stub.GetSection("Users").Get<List<UserConfig>>() ?? []).Select(u => new Account(u)).ToList();
    }

    public List<TenantConfig> Tenants { get; }

    public IReadOnlyList<Account> Accounts => _accounts;

    public TenantConfig? TenantOf(Account a) =>
        Tenants.FirstOrDefault(t => string.Equals(t.Slug, a.C.Tenant, StringComparison.OrdinalIgnoreCase) || t.Id.ToString() == a.C.Tenant)
        ?? Tenants.FirstOrDefault();

    public string? ResetCodeFor(string email) => _resetCodes.TryGetValue(email, out var r) ? r.Code : null;

    public Reply Handle(Req r)
    {
        var b = r.BodyObj;
        var path = string.Join('/', r.Segs.Skip(1).Select(J.Norm));
        var me = r.User;
        switch (path)
        {
            case "login":
                var login = J.Str(J.Get(b, "userName", "email")) ?? "";
                var account = _accounts.FirstOrDefault(a => string.Equals(a.C.UserName, login, StringComparison.OrdinalIgnoreCase)
                                                            || string.Equals(a.C.Email, login, StringComparison.OrdinalIgnoreCase));
                if (account is null || account.Password != J.Str(J.Get(b, "password")))
                    return Reply.Fail(401, "INVALID_CREDENTIALS", "Usuario o contraseña incorrectos.");
                if (account.TwoFactor)
                {
                    var challenge = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                    _challenges[challenge] = (account.C.Id, DateTime.UtcNow.AddMinutes(5));
                    return Reply.Ok(new JsonObject
                    {
                        ["userId"] = account.C.Id, ["userName"] = account.C.UserName, ["requiresTwoFactor"] = true,
                        ["twoFactorChallengeToken"] = challenge, ["token"] = null
                    }, "Ingrese el código de verificación.");
                }
                return Reply.Ok(SignIn(account, J.Str(J.Get(b, "hardwareId"))));

            case "verify2fa":
                var token = J.Str(J.Get(b, "challengeToken")) ?? "";
                if (!_challenges.TryGetValue(token, out var ch) || ch.Expires < DateTime.UtcNow
                    || !J.Eq(J.Get(b, "userId"), ch.User.ToString()))
                    return Reply.Fail(401, "INVALID_2FA_CHALLENGE", "Sesión de desafío 2FA inválida o vencida. Ingrese nuevamente.");
                var who = _accounts.First(a => a.C.Id == ch.User);
                if (!Totp.Check(who.Secret, J.Str(J.Get(b, "code"))))
                    return Reply.Fail(401, "INVALID_2FA_CODE", "El código de verificación no es válido.");
                _challenges.Remove(token);
                return Reply.Ok(SignIn(who, J.Str(J.Get(b, "hardwareId"))));

            case "refresh" or "refreshtoken":
                var refresh = J.Str(J.Get(b, "refreshToken")) ?? "";
                if (!_refreshTokens.Remove(refresh, out var sid) || _sessions[sid] is not { Revoked: false } session || session.ExpiresAt < DateTime.UtcNow)
                    return Reply.Fail(401, "INVALID_REFRESH_TOKEN", "La sesión expiró. Inicie sesión nuevamente.");
                return Reply.Ok(Tokens(_accounts.First(a => a.C.Id == session.UserId), session));

            case "logout":
                if (me is not null)
                {
                    me.Session.Revoked = true;
                    foreach (var t in _refreshTokens.Where(p => p.Value == me.Session.Id).Select(p => p.Key).ToList()) _refreshTokens.Remove(t);
                }
                return Reply.Ok(true, "Sesión cerrada.");

            case "forgotpassword":
                var email = J.Str(J.Get(b, "email")) ?? "";
                if (_accounts.Any(a => string.Equals(a.C.Email, email, StringComparison.OrdinalIgnoreCase)
                                       || string.Equals(a.C.UserName, email, StringComparison.OrdinalIgnoreCase)))
                {
                    var code = RandomNumberGenerator.GetInt32(0, 1_000_000).ToString("D6");
                    _resetCodes[email] = (code, DateTime.UtcNow.AddMinutes(30));
                    Console.WriteLine($"[stand-in] Código de restablecimiento para {email}: {code}");
                }
                return Reply.Ok(true, "Si la cuenta existe, se envió un código de restablecimiento.");

            case "resetpassword":
                var resetEmail = J.Str(J.Get(b, "email")) ?? "";
                if (!_resetCodes.TryGetValue(resetEmail, out var reset) || reset.Expires < DateTime.UtcNow
                    || reset.Code != J.Str(J.Get(b, "token", "code")))
                    return Reply.Fail(400, "INVALID_RESET_TOKEN", "El código de restablecimiento no es válido o venció.", false);
                var owner = _accounts.First(a => string.Equals(a.C.Email, resetEmail, StringComparison.OrdinalIgnoreCase)
                                                 || string.Equals(a.C.UserName, resetEmail, StringComparison.OrdinalIgnoreCase));
                if (WeakPassword(J.Str(J.Get(b, "newPassword"))) is { } weak) return weak;
                owner.Password = J.Str(J.Get(b, "newPassword"))!;
                _resetCodes.Remove(resetEmail);
                return Reply.Ok(true, "La contraseña fue restablecida.");

            case "validatetenant":
                return Tenants.Any(t => t.Id.ToString().Equals(r.Q("tenantId"), StringComparison.OrdinalIgnoreCase))
                    ? Reply.Ok(true)
                    : Reply.Fail(200, "TENANT_NOT_FOUND", "El inquilino no existe.", false);
        }

        if (me is null) return Reply.Fail(401, "UNAUTHORIZED", "Sesión expirada o inexistente. Inicie sesión nuevamente.");
        var user = me.User;
        switch (path)
        {
            case "validate": return Reply.Ok(true);
            case "activemodules": return Reply.Ok(new JsonArray(user.C.Modules.Select(m => (JsonNode)m).ToArray()));
            case "unlock":
                return user.Password == J.Str(J.Get(b, "password"))
                    ? Reply.Ok(true)
                    : Reply.Fail(200, "INVALID_PASSWORD", "La contraseña no es correcta.", false);
            case "changepassword":
                if (user.Password != J.Str(J.Get(b, "currentPassword")))
                    return Reply.Fail(400, "INVALID_PASSWORD", "La contraseña actual no es correcta.", false);
                if (WeakPassword(J.Str(J.Get(b, "newPassword"))) is { } weak) return weak;
                user.Password = J.Str(J.Get(b, "newPassword"))!;
                return Reply.Ok(true, "La contraseña fue actualizada.");
            case "profile" when r.Method == "PUT":
                if (J.Str(J.Get(b, "newPassword")) is { Length: > 0 } newPassword)
                {
                    if (user.Password != J.Str(J.Get(b, "currentPassword")))
                        return Reply.Fail(400, "INVALID_PASSWORD", "La contraseña actual no es correcta.");
                    user.Password = newPassword;
                }
                foreach (var k in new[] { "firstName", "lastName", "email", "phoneNumber", "cellNumber", "avatarUrl", "cultureCode" })
                    if (J.Get(b, k) is { } v) user.Profile[k] = v.DeepClone();
                return Reply.Ok(Profile(user));
            case "profile": return Reply.Ok(Profile(user));
            case "2fa/setup":
                user.Secret ??= Totp.NewSecret();
                return Reply.Ok(new JsonObject
                {
                    ["secretKey"] = user.Secret,
                    ["qrCodeUri"] = $"otpauth://totp/Syrilix:{Uri.EscapeDataString(user.C.UserName)}?secret={user.Secret}&issuer=Syrilix",
                    ["qrCodeImageBase64"] = ""
                });
            case "2fa/verify":
                if (!Totp.Check(user.Secret, J.Str(J.Get(b, "code"))))
                    return Reply.Fail(200, "INVALID_2FA_CODE", "El código de verificación no es válido.", false);
                user.TwoFactor = true;
                return Reply.Ok(true, "Verificación en dos pasos activada.");
            case "2fa/disable":
                if (user.Password != J.Str(J.Get(b, "password")) || !Totp.Check(user.Secret, J.Str(J.Get(b, "code"))))
                    return Reply.Fail(200, "INVALID_2FA_CODE", "La contraseña o el código no son válidos.", false);
                user.TwoFactor = false;
                return Reply.Ok(true, "Verificación en dos pasos desactivada.");
            case "revokesession":
                if (_sessions.TryGetValue(Guid.TryParse(J.Str(J.Get(b, "sessionId")), out var rs) ? rs : Guid.Empty, out var revoked))
                    revoked.Revoked = true;
                return Reply.Ok(revoked is not null);
        }

        if (path.StartsWith("sessions/", StringComparison.Ordinal))
            return Reply.Ok(SessionList(r.Segs[^1], me));
        if (path.StartsWith("revokeallsessions/", StringComparison.Ordinal))
        {
            foreach (var s in _sessions.Values.Where(s => s.UserId.ToString() == r.Segs[^1] && s.Id != me.Session.Id)) s.Revoked = true;
            return Reply.Ok(true);
        }
        return Reply.NotFound("la operación de autenticación");
    }

    /// <summary>api/sessions (Admin): the bare list the session client reads, and DELETE to revoke.</summary>
    public Reply Sessions(Req r)
    {
        if (r.Method == "DELETE")
        {
            var found = Guid.TryParse(r.Segs[^1], out var id) && _sessions.TryGetValue(id, out var s);
            if (found) _sessions[id].Revoked = true;
            return found ? Reply.Ok(true) : Reply.NotFound("la sesión");
        }
        return new Reply(200, SessionList(r.Q("userId"), r.User));
    }

    /// <summary>Checks a bearer token: signature, expiry, and a session that is still open.</summary>
    public Principal? Validate(string token)
    {
        var parts = token.Split('.');
        if (parts.Length != 3) return null;
        var expected = Sign(parts[0] + "." + parts[1]);
        if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2]))) return null;
        try
        {
            var payload = JsonNode.Parse(Base64UrlDecode(parts[1])) as JsonObject;
            if (J.Dec(payload?["exp"]) is not { } exp || exp < DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
            if (!Guid.TryParse(J.Str(payload!["sid"]), out var sid) || !_sessions.TryGetValue(sid, out var session) || session.Revoked) return null;
            session.LastActivityAt = DateTime.UtcNow;
            return _accounts.FirstOrDefault(a => a.C.Id == session.UserId) is { } account ? new Principal(account, session) : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private JsonObject SignIn(Account a, string? hardwareId)
    {
        var session = new Session { UserId = a.C.Id, HardwareId = hardwareId, ExpiresAt = DateTime.UtcNow.AddDays(7) };
        _sessions[session.Id] = session;
        return Tokens(a, session);
    }

    /// <summary>
    /// The login answer. One object serves every client's type: LoginResponse (008, 003), AuthResponse (004/013)
    /// and RefreshTokenResponse (accessToken, refreshToken, expiresInMinutes, activeAppModules).
    /// </summary>
    private JsonObject Tokens(Account a, Session s)
    {
        var tenant = TenantOf(a);
        var refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        _refreshTokens[refresh] = s.Id;
        var token = Jwt(a, s, tenant);
        return new JsonObject
        {
            ["userId"] = a.C.Id,
            ["tenantId"] = tenant?.Id ?? Guid.Empty,
            ["tenantSlug"] = tenant?.Slug,
            ["userName"] = a.C.UserName,
            ["firstName"] = J.Str(a.Profile["firstName"]) ?? a.C.FirstName,
            ["lastName"] = J.Str(a.Profile["lastName"]) ?? a.C.LastName,
            ["fullName"] = a.FullName,
            ["companyName"] = tenant?.Name,
            ["email"] = J.Str(a.Profile["email"]) ?? a.C.Email,
            ["avatarUrl"] = J.Str(a.Profile["avatarUrl"]),
            ["isSystems"] = a.C.IsSystems,
            ["isHostAdmin"] = a.C.IsHostAdmin,
            ["isSuperAdmin"] = a.C.IsSuperAdmin,
            ["token"] = token,
            ["accessToken"] = token,
            ["refreshToken"] = refresh,
            ["expiresInMinutes"] = _minutes,
            ["roleIds"] = new JsonArray(a.C.RoleIds.Select(g => (JsonNode)g).ToArray()),
            ["roleName"] = a.C.RoleName,
            ["activeAppModules"] = new JsonArray(a.C.Modules.Select(m => (JsonNode)m).ToArray()),
            ["permissions"] = new JsonObject(a.C.Permissions.Select(p => KeyValuePair.Create(p.Key, (JsonNode?)p.Value))),
            ["schemaName"] = tenant?.Schema,
            ["hardwareId"] = s.HardwareId,
            ["requiresTwoFactor"] = false,
            ["twoFactorChallengeToken"] = null,
            ["passwordChangeRequired"] = a.C.PasswordChangeRequired,
            ["requiresPasswordChange"] = a.C.PasswordChangeRequired,
            ["cultureCode"] = "es-AR"
        };
    }

    /// <summary>HS256 JWT with the claim names the clients read.</summary>
    private string Jwt(Account a, Session s, TenantConfig? tenant)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var payload = new JsonObject
        {
            ["iss"] = _issuer,
            ["sub"] = a.C.Id,
            ["jti"] = Guid.NewGuid(),
            ["uid"] = a.C.Id,
            ["sid"] = s.Id,
            ["tid"] = tenant?.Id ?? Guid.Empty,
            ["tslug"] = tenant?.Slug,
            ["name"] = a.C.UserName,
            ["unique_name"] = a.C.UserName,
            ["email"] = a.C.Email,
            ["given_name"] = a.C.FirstName,
            ["family_name"] = a.C.LastName,
            ["FullName"] = a.FullName,
            ["role"] = new JsonArray(a.C.RoleIds.Select(g => (JsonNode)g.ToString()).ToArray()),
            ["role_name"] = a.C.RoleName,
            ["IsSuperAdmin"] = a.C.IsSuperAdmin ? "true" : "false",
            ["IsSystems"] = a.C.IsSystems ? "true" : "false",
            ["IsHostAdmin"] = a.C.IsHostAdmin ? "true" : "false",
            ["schema_name"] = tenant?.Schema,
            ["hid"] = s.HardwareId,
            ["active_modules"] = string.Join(',', a.C.Modules),
            ["Module"] = new JsonArray(a.C.Modules.Select(m => (JsonNode)m).ToArray()),
            ["aud"] = new JsonArray(a.C.Modules.Select(m => (JsonNode)m).ToArray()),
            ["permissions"] = JsonSerializer.Serialize(a.C.Permissions),
            ["iat"] = now,
            ["nbf"] = now,
            ["exp"] = now + _minutes * 60
        };
        foreach (var key in payload.Where(p => p.Value is null || p.Value is JsonArray { Count: 0 }).Select(p => p.Key).ToList())
            payload.Remove(key);
        var head = Base64Url("""{"alg":"HS256","typ":"JWT"}"""u8.ToArray());
        var body = Base64Url(Encoding.UTF8.GetBytes(payload.ToJsonString()));
        return $"{head}.{body}.{Sign(head + "." + body)}";
    }

    public JsonObject Profile(Account a)
    {
        var p = new JsonObject
        {
            ["userId"] = a.C.Id, ["userName"] = a.C.UserName, ["firstName"] = a.C.FirstName ?? "", ["lastName"] = a.C.LastName ?? "",
            ["email"] = a.C.Email ?? "", ["phoneNumber"] = "", ["cellNumber"] = "", ["startDate"] = DateTime.UtcNow.Date,
            ["avatarUrl"] = null, ["cultureCode"] = "es-AR",
            ["roleIds"] = new JsonArray(a.C.RoleIds.Select(g => (JsonNode)g).ToArray()),
            ["twoFactorEnabled"] = a.TwoFactor, ["rowVersion"] = 1
        };
        foreach (var (k, v) in a.Profile) p[k] = v?.DeepClone();
        return p;
    }

    private JsonArray SessionList(string? userId, Principal? me) => new(_sessions.Values
        .Where(s => !s.Revoked && s.ExpiresAt > DateTime.UtcNow && (userId is null || s.UserId.ToString().Equals(userId, StringComparison.OrdinalIgnoreCase)))
        .Select(s => (JsonNode)new JsonObject
        {
            ["id"] = s.Id, ["sessionId"] = s.Id, ["userId"] = s.UserId,
            ["userName"] = _accounts.FirstOrDefault(a => a.C.Id == s.UserId)?.C.UserName,
            ["deviceInfo"] = "Syrilix ERP", ["hardwareId"] = s.HardwareId, ["ipAddress"] = "127.0.0.1",
            ["createdAt"] = s.CreatedAt, ["lastActivityAt"] = s.LastActivityAt, ["expiresAt"] = s.ExpiresAt,
            ["isCurrent"] = me?.Session.Id == s.Id, ["isRevoked"] = s.Revoked
        }).ToArray());

    private static Reply? WeakPassword(string? password) => password is { Length: >= 6 } ? null
        : Reply.Fail(400, "WEAK_PASSWORD", "La nueva contraseña debe tener al menos 6 caracteres.", false);

    private string Sign(string data) => Base64Url(HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(data)));

    private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static byte[] Base64UrlDecode(string s)
    {
        s = s.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
    }
}

/// <summary>RFC 6238 TOTP (HMAC-SHA1, 30 s steps, 6 digits, one step of clock drift either way).</summary>
public static class Totp
{
    private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

    public static string NewSecret() => new(RandomNumberGenerator.GetBytes(16).Select(b => Alphabet[b % 32]).ToArray());

    public static bool Check(string? base32Secret, string? code)
    {
        if (string.IsNullOrWhiteSpace(base32Secret) || code is not { Length: 6 }) return false;
        var key = FromBase32(base32Secret);
        var step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;
        return Enumerable.Range(-1, 3).Any(d => CryptographicOperations.FixedTimeEquals(
            Encoding.ASCII.GetBytes(Code(key, step + d)), Encoding.ASCII.GetBytes(code)));
    }

    public static string Code(byte[] key, long counter)
    {
        var message = BitConverter.GetBytes(counter);
        if (BitConverter.IsLittleEndian) Array.Reverse(message);
        var hash = HMACSHA1.HashData(key, message);
        var offset = hash[^1] & 0x0f;
        var binary = ((hash[offset] & 0x7f) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
        return (binary % 1_000_000).ToString("D6");
    }

    public static byte[] FromBase32(string s)
    {
        var bits = 0;
        var value = 0;
        var bytes = new List<byte>();
        foreach (var c in s.TrimEnd('=').ToUpperInvariant().Where(c => c != ' '))
        {
            value = (value << 5) | Alphabet.IndexOf(c);
            bits += 5;
            if (bits >= 8)
            {
                bytes.Add((byte)(value >> (bits - 8)));
                bits -= 8;
                value &= (1 << bits) - 1;
            }
        }
        return bytes.ToArray();
    }
}
