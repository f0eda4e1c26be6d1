using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Security;
using Syrilix.Shared.Serialization;

namespace Syrilix.Tests;

// CustomEncrypt keeps its key in static state (set by ConfigureFromConfiguration and ProductionSecretsGuard):
// every test touching it lives in this class, so xunit runs them one at a time.
public class BackendSecurityTests
{
    private const string StrongKey = "a-strong-production-jwt-key-0123456789";

    private static IConfiguration Config(params (string Key, string? Value)[] values) =>
        new ConfigurationBuilder()
            .AddInMemoryCollection(values.Select(v => new KeyValuePair<string, string?>(v.Key, v.Value)))
            .Build();

    [Fact]
    public void CryptoVault_round_trips_with_a_random_nonce_and_rejects_tampered_or_foreign_payloads()
    {
        var vault = new CryptoVaultService(Config(("Security:MasterEncryptionKey", StrongKey), ("ASPNETCORE_ENVIRONMENT", "Production")));

        var first = vault.Encrypt("token-de-mercadopago");
        var second = vault.Encrypt("token-de-mercadopago");

        Assert.Equal("token-de-mercadopago", vault.Decrypt(first));
        Assert.NotEqual(first, second);
        Assert.Equal(string.Empty, vault.Encrypt(string.Empty));
        Assert.ThrowsAny<CryptographicException>(() => vault.Decrypt(Tamper(first)));
        var otherVault = new CryptoVaultService(Config(("Jwt:Key", "another-strong-key-0123456789-abcdef"), ("ASPNETCORE_ENVIRONMENT", "Production")));
        Assert.ThrowsAny<CryptographicException>(() => otherVault.Decrypt(first));
    }

    [Fact]
    public void CryptoVault_decrypts_values_sealed_with_the_legacy_sha256_key()
    {
        var vault = new CryptoVaultService(Config(("Jwt:Key", StrongKey), ("ASPNETCORE_ENVIRONMENT", "Production")));

        var legacy = SealGcm(SHA256.HashData(Encoding.UTF8.GetBytes(StrongKey)), "clave-antigua");

        Assert.Equal("clave-antigua", vault.Decrypt(legacy));
    }

    [Fact]
    public void CryptoVault_requires_a_key_outside_development()
    {
        var noKey = ("Jwt:Key", "OVERRIDE_VIA_ENV_VAR");

        Assert.Throws<InvalidOperationException>(() => new CryptoVaultService(Config(noKey, ("ASPNETCORE_ENVIRONMENT", "Production"))));
        var devVault = new CryptoVaultService(Config(noKey, ("ASPNETCORE_ENVIRONMENT", "Testing")));
        Assert.Equal("hola", devVault.Decrypt(devVault.Encrypt("hola")));
    }

    [Fact]
    public void CustomEncrypt_round_trips_v2_and_reads_legacy_cbc_values()
    {
        CustomEncrypt.ConfigureFromConfiguration(Config(("Jwt:Key", StrongKey), ("ASPNETCORE_ENVIRONMENT", "Testing")));

        var cipher = CustomEncrypt.Encrypt("secreto");

        Assert.StartsWith("v2:", cipher);
        Assert.Equal("secreto", CustomEncrypt.Decrypt(cipher));
        Assert.Equal("secreto-legado", CustomEncrypt.Decrypt(LegacyCbc("secreto-legado")));
    }

    [Fact]
    public void CustomEncrypt_TryDecryptSafe_never_leaks_a_broken_v2_value_but_passes_plain_text_through()
    {
        CustomEncrypt.ConfigureFromConfiguration(Config(("Jwt:Key", StrongKey), ("ASPNETCORE_ENVIRONMENT", "Testing")));
        var broken = "v2:" + Tamper(CustomEncrypt.Encrypt("secreto")[3..]);

        Assert.False(CustomEncrypt.TryDecryptSafe(broken, out var plain, out var failed));
        Assert.Equal((string.Empty, true), (plain, failed));
        Assert.True(CustomEncrypt.TryDecryptSafe("mi clave en claro", out plain, out failed));
        Assert.Equal(("mi clave en claro", false), (plain, failed));
    }

    [Fact]
    public void SecretCompatHelper_decrypts_each_stored_format()
    {
        CustomEncrypt.ConfigureFromConfiguration(Config(("Jwt:Key", StrongKey), ("ASPNETCORE_ENVIRONMENT", "Testing")));
        var vault = new CryptoVaultService(Config(("Security:MasterEncryptionKey", "vault-master-key-0123456789-abcdefgh")));

        Assert.Equal("uno", SecretCompatHelper.DecryptCompat("enc:" + vault.Encrypt("uno"), vault));
        Assert.Equal("dos", SecretCompatHelper.DecryptCompat(CustomEncrypt.Encrypt("dos"), vault));
        Assert.Equal("tres", SecretCompatHelper.DecryptCompat(vault.Encrypt("tres"), vault));
        Assert.Equal("cuatro", SecretCompatHelper.DecryptCompat(LegacyCbc("cuatro"), vault));
        Assert.Equal("texto plano", SecretCompatHelper.DecryptCompat("texto plano", vault));
    }

    [Fact]
    public void SecretCompatHelper_returns_empty_when_an_enc_value_cannot_be_decrypted()
    {
        var vault = new CryptoVaultService(Config(("Security:MasterEncryptionKey", "vault-master-key-0123456789-abcdefgh")));
        var cipher = vault.Encrypt("uno");

        Assert.Equal(string.Empty, SecretCompatHelper.DecryptCompat("enc:" + cipher, cryptoVault: null));
        Assert.Equal(string.Empty, SecretCompatHelper.DecryptCompat("enc:no-es-base64!", vault));
        Assert.False(SecretCompatHelper.TryDecryptCompat("enc:" + Tamper(cipher), vault, out var plain, out var failed));
        Assert.Equal((string.Empty, true), (plain, failed));
    }

    [Theory]
    [InlineData(null, true)]
    [InlineData("   ", true)]
    [InlineData("override_via_env_var", true)]
    [InlineData("YourSuperSecretKeyThatShouldBeAtLeast32CharactersLong", true)]
    [InlineData("0123456789012345678901234567890", true)]
    [InlineData("01234567890123456789012345678901", false)]
    [InlineData("ññññññññññññññññ", false)]
    public void JwtKeyResolver_IsInvalid_needs_32_utf8_bytes_and_no_placeholder(string? key, bool invalid)
    {
        Assert.Equal(invalid, JwtKeyResolver.IsInvalid(key));
    }

    [Fact]
    public void JwtKeyResolver_Resolve_skips_placeholders_and_fails_fast_outside_development()
    {
        var placeholderThenSecret = Config(("Jwt:Key", "OVERRIDE_VIA_ENV_VAR"), ("Jwt:Secret", StrongKey), ("ASPNETCORE_ENVIRONMENT", "Production"));

        Assert.Equal(StrongKey, JwtKeyResolver.Resolve(placeholderThenSecret));
        Assert.Equal(JwtKeyResolver.DevelopmentFallbackKey, JwtKeyResolver.Resolve(Config(("Jwt:Key", "corta"), ("ASPNETCORE_ENVIRONMENT", "Local"))));
        Assert.Throws<InvalidOperationException>(() => JwtKeyResolver.Resolve(Config(("ASPNETCORE_ENVIRONMENT", "Production"))));
    }

    [Theory]
    [InlineData("Staging", null, null, null, false, true, false, false)]
    [InlineData("Production", StrongKey, null, null, false, true, false, false)]
    [InlineData("production", null, null, null, false, true, false, true)]
    [InlineData("Production", "syrilix_development_symmetric_security_key_32_bytes_long", null, null, false, true, false, true)]
    [InlineData("Production", "short-key", null, null, false, true, false, true)]
    [InlineData("Production", null, null, null, false, false, false, false)]
    [InlineData("Production", StrongKey, "OVERRIDE_VIA_ENV_VAR", null, false, true, false, false)]
    [InlineData("Production", StrongKey, "management-key-0123", null, false, true, false, false)]
    [InlineData("Production", StrongKey, "management-key-0123!Local", null, false, true, false, true)]
    [InlineData("Production", StrongKey, "short", null, false, true, false, true)]
    [InlineData("Production", StrongKey, null, null, true, true, false, true)]
    [InlineData("Production", StrongKey, null, null, false, true, true, true)]
    [InlineData("Production", StrongKey, null, "CHANGE_ME", false, true, true, true)]
    [InlineData("Production", StrongKey, null, "-----BEGIN PRIVATE KEY-----", false, true, true, false)]
    public void ProductionSecretsGuard_aborts_production_with_missing_or_placeholder_secrets(
        string env, string? jwt, string? apiKey, string? rsa, bool requireApiKey, bool requireJwt, bool requireRsa, bool throws)
    {
        var config = Config(("Jwt:Key", jwt), ("Security:ApiKey", apiKey), ("Security:RsaPrivateKeyPem", rsa));

        var error = Record.Exception(() => ProductionSecretsGuard.ValidateOrThrow(config, env, "Jwt:Key", requireApiKey, requireJwt, requireRsa));

        Assert.Equal(throws, error is InvalidOperationException);
        Assert.Equal(throws, error is not null);
    }

    [Fact]
    public void OAuthStateSigner_round_trips_the_tenant_id()
    {
        var config = Config(("OAuth:StateSigningKey", "oauth-state-key"));
        var tenantId = Guid.NewGuid();

        var state = OAuthStateSigner.CreateSignedState(tenantId, config);

        Assert.True(OAuthStateSigner.TryValidateState(state, config, out var validated));
        Assert.Equal(tenantId, validated);
    }

    [Fact]
    public void OAuthStateSigner_rejects_tampered_expired_or_foreign_states()
    {
        var config = Config(("OAuth:StateSigningKey", "oauth-state-key"));
        var state = OAuthStateSigner.CreateSignedState(Guid.NewGuid(), config);
        var parts = state.Split('.');

        Assert.False(OAuthStateSigner.TryValidateState(state, Config(("OAuth:StateSigningKey", "otra-clave")), out _));
        Assert.False(OAuthStateSigner.TryValidateState($"{Guid.NewGuid():D}.{parts[1]}.{parts[2]}", config, out _));
        Assert.False(OAuthStateSigner.TryValidateState($"{parts[0]}.{parts[1]}.{new string('0', 64)}", config, out _));
        Assert.False(OAuthStateSigner.TryValidateState(OAuthStateSigner.CreateSignedState(Guid.NewGuid(), config, TimeSpan.FromSeconds(-5)), config, out _));
        Assert.False(OAuthStateSigner.TryValidateState(OAuthStateSigner.CreateSignedState(Guid.Empty, config), config, out _));
        Assert.False(OAuthStateSigner.TryValidateState(state + ".extra", config, out var tenantId));
        Assert.Equal(Guid.Empty, tenantId);
    }

    [Fact]
    public void OAuthStateSigner_key_skips_placeholders_and_is_required_in_production()
    {
        var tenantId = Guid.NewGuid();
        var state = OAuthStateSigner.CreateSignedState(tenantId, Config(("OAuth:StateSigningKey", "OVERRIDE_VIA_ENV_VAR"), ("Jwt:Key", StrongKey)));

        Assert.True(OAuthStateSigner.TryValidateState(state, Config(("Jwt:Key", StrongKey)), out var validated));
        Assert.Equal(tenantId, validated);
        Assert.Throws<InvalidOperationException>(() => OAuthStateSigner.CreateSignedState(tenantId, Config(("ASPNETCORE_ENVIRONMENT", "Production"))));
        Assert.NotEmpty(OAuthStateSigner.CreateSignedState(tenantId, Config(("ASPNETCORE_ENVIRONMENT", "Testing"))));
    }

    [Fact]
    public void MercadoPagoWebhookVerifier_accepts_the_signed_manifest()
    {
        var ts = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        var v1 = MpSign("mp-secret", $"id:pay-123abc;request-id:req-1;ts:{ts};");

        Assert.True(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"ts={ts},v1={v1}", "req-1", "PAY-123ABC", "mp-secret"));
    }

    [Fact]
    public void MercadoPagoWebhookVerifier_manifest_rules_and_rejections()
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var ms = (now * 1000).ToString();
        var stale = (now - 301).ToString();
        var noRequestId = MpSign("mp-secret", $"id:42;ts:{now};");

        Assert.True(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"ts={now}, v1={noRequestId.ToUpperInvariant()}", " ", "42", " mp-secret "));
        Assert.True(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"ts={ms},v1={MpSign("mp-secret", $"id:42;ts:{ms};")}", null, "42", "mp-secret"));
        Assert.False(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"ts={stale},v1={MpSign("mp-secret", $"id:42;ts:{stale};")}", null, "42", "mp-secret"));
        Assert.False(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"ts={now},v1={noRequestId}", null, "43", "mp-secret"));
        Assert.False(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"ts={now},v1={noRequestId}", null, "42", "otro-secreto"));
        Assert.False(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"v1={noRequestId}", null, "42", "mp-secret"));
        var placeholderSigned = MpSign("OVERRIDE_VIA_ENV_VAR", $"id:42;ts:{now};");
        Assert.False(MercadoPagoWebhookVerifier.VerifyWebhookSignature($"ts={now},v1={placeholderSigned}", null, "42", "OVERRIDE_VIA_ENV_VAR"));
    }

    [Fact]
    public void LoginLockoutTracker_locks_on_the_fifth_failure_until_reset()
    {
        var key = LoginLockoutTracker.BuildKey("ERP", Guid.NewGuid().ToString(), "ana");

        for (int i = 1; i < LoginLockoutTracker.MaxFailedAttempts; i++)
            Assert.Equal(LoginLockoutTracker.InvalidCredentialsMessage, LoginLockoutTracker.RecordFailureAndGetMessage(key));
        Assert.False(LoginLockoutTracker.IsLockedOut(key, out _));

        Assert.Contains("15 minuto(s)", LoginLockoutTracker.RecordFailureAndGetMessage(key));
        Assert.True(LoginLockoutTracker.IsLockedOut(key.ToUpperInvariant(), out var message));
        Assert.StartsWith("Cuenta bloqueada temporalmente", message);

        LoginLockoutTracker.Reset(key);
        Assert.False(LoginLockoutTracker.IsLockedOut(key, out _));
    }

    [Theory]
    [InlineData(" erp ", " ACME ", " Ana@Mail.com ", "ERP:acme:ana@mail.com")]
    [InlineData("", null, "  ", "GLOBAL:default:anonymous")]
    public void LoginLockoutTracker_BuildKey_normalizes_scope_tenant_and_user(string scope, string? tenant, string user, string expected)
    {
        Assert.Equal(expected, LoginLockoutTracker.BuildKey(scope, tenant!, user));
    }

    [Theory]
    [InlineData(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0 }, "foto.JPG", "image/jpeg")]
    [InlineData(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0 }, "logo.png", "image/png")]
    [InlineData(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 0 }, "anim.gif", "image/gif")]
    [InlineData(new byte[] { 0x52, 0x49, 0x46, 0x46, 1, 2, 3, 4, 0x57, 0x45, 0x42, 0x50 }, "foto.webp", "image/webp")]
    [InlineData(new byte[] { 0x52, 0x49, 0x46, 0x46, 1, 2, 3, 4, 0x57, 0x41, 0x56, 0x45 }, "audio.webp", null)]
    [InlineData(new byte[] { 0x3C, 0x73, 0x76, 0x67, 0x3E, 0, 0, 0 }, "logo.png", null)]
    [InlineData(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0 }, "logo.svg", null)]
    [InlineData(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0 }, null, null)]
    public void RasterImageValidator_checks_extension_and_binary_signature(byte[] bytes, string? fileName, string? expectedMime)
    {
        using var stream = new MemoryStream(bytes) { Position = 2 };

        var ok = RasterImageValidator.TryValidateRasterSignature(stream, fileName, out var mime, out var error);

        Assert.Equal(expectedMime is not null, ok);
        Assert.Equal(expectedMime ?? string.Empty, mime);
        Assert.Equal(ok, error.Length == 0);
        Assert.Equal(2, stream.Position);
    }

    [Theory]
    [InlineData(" image/PNG ", true)]
    [InlineData("image/webp", true)]
    [InlineData("image/svg+xml", false)]
    [InlineData(null, false)]
    public void RasterImageValidator_IsSafeInlineRasterMimeType(string? contentType, bool safe)
    {
        Assert.Equal(safe, RasterImageValidator.IsSafeInlineRasterMimeType(contentType));
    }

    [Theory]
    [InlineData("<p>Hola<script>alert(1)</script> mundo</p>", "<p>Hola mundo</p>")]
    [InlineData("<p>a<iframe src=\"x\"></iframe><meta http-equiv=\"refresh\">b</p>", "<p>ab</p>")]
    [InlineData("<img src=\"a.png\" onerror=\"alert(1)\" onload=x>", "<img src=\"a.png\">")]
    [InlineData("<a href=\"javascript:alert(1)\">x</a>", "<a href=\"#\">x</a>")]
    [InlineData("<a href=\"java&#9;script:alert(1)\">x</a>", "<a href=\"#\">x</a>")]
    [InlineData("<a href='https://syrilix.com'>x</a>", "<a href='https://syrilix.com'>x</a>")]
    [InlineData("<img src=\"data:image/png;base64,AAAA\">", "<img src=\"data:image/png;base64,AAAA\">")]
    [InlineData("<img src=\"data:image/svg+xml;base64,AAAA\">", "<img src=\"\">")]
    [InlineData("<div style=\"width:expression(alert(1))\">x</div>", "<div>x</div>")]
    [InlineData("<div style=\"color:red\">x</div>", "<div style=\"color:red\">x</div>")]
    [InlineData("   ", "")]
    public void HtmlContentSanitizer_removes_scripts_handlers_and_dangerous_uris(string html, string expected)
    {
        Assert.Equal(expected, HtmlContentSanitizer.Sanitize(html));
    }

    [Fact]
    public void SensitiveDataResolver_masks_or_omits_sensitive_members()
    {
        var options = new JsonSerializerOptions { TypeInfoResolver = SensitiveDataResolver.Instance };
        var account = new Account { User = "ana", Password = "p4ss", Token = "tok", Secret = "s", Pin = 1234, Empty = null };

        var json = JsonSerializer.Serialize(account, options);

        Assert.Equal("{\"User\":\"ana\",\"Password\":\"***REDACTED***\",\"Token\":\"####\",\"Empty\":null}", json);
    }

    [Theory]
    [InlineData("APP_USR-1234567890", 6, "***567890")]
    [InlineData("  abcdefgh  ", 4, "***efgh")]
    [InlineData("abcdef", 6, "***")]
    [InlineData(" ", 6, "***")]
    public void LogMaskHelper_keeps_only_the_tail(string value, int visibleTail, string expected)
    {
        Assert.Equal(expected, LogMaskHelper.Mask(value, visibleTail));
    }

    [Fact]
    public void Msg_Get_returns_the_spanish_text_and_applies_format_arguments()
    {
        Assert.Equal("No se encontró el recurso solicitado.", Msg.Get(Err.Common.NotFound));
        Assert.Equal("El servidor respondió con el código 404 (Not Found).", Msg.Get(Err.Net.HttpCodeReason, 404, "Not Found"));
    }

    private static string Tamper(string base64)
    {
        var bytes = Convert.FromBase64String(base64);
        bytes[^1] ^= 1;
        return Convert.ToBase64String(bytes);
    }

    private static string SealGcm(byte[] key, string plain)
    {
        var nonce = RandomNumberGenerator.GetBytes(12);
        var data = Encoding.UTF8.GetBytes(plain);
        var cipher = new byte[data.Length];
        var tag = new byte[16];
        using (var gcm = new AesGcm(key, 16)) gcm.Encrypt(nonce, data, cipher, tag);
        return Convert.ToBase64String([.. nonce, .. tag, .. cipher]);
    }

    private static string LegacyCbc(string plain)
    {
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes("LEGACY-AES-KEY16");
        aes.IV = Encoding.UTF8.GetBytes("1234567890123456");
        var data = Encoding.UTF8.GetBytes(plain);
        return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
    }

    private static string MpSign(string secret, string manifest) =>
        Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), Encoding.UTF8.GetBytes(manifest))).ToLowerInvariant();

    private sealed class Account
    {
        public string User { get; set; } = "";
        [Sensitive] public string? Password { get; set; }
        [Sensitive(Mask = "####")] public string? Token { get; set; }
        [Sensitive(OmitProperty = true)] public string? Secret { get; set; }
        [Sensitive] public int Pin { get; set; }
        [Sensitive] public string? Empty { get; set; }
    }
}
