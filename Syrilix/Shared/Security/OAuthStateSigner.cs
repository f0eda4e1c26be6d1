/*
 * Creates and checks OAuth state strings of the form "tenantGuid.expiryUnixSeconds.hexHmac". Both
 * methods sign with a key derived through HKDF from the secret that ResolveSecret returns, so
 * validation only succeeds under the same configuration that created the state. The default
 * lifetime is 15 minutes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Configuration;

namespace Syrilix.Shared.Security;

public static class OAuthStateSigner
{
    public static string CreateSignedState(Guid tenantId, IConfiguration configuration, TimeSpan? ttl = null)
    {
        var expiry = DateTimeOffset.UtcNow.Add(ttl ?? TimeSpan.FromMinutes(15)).ToUnixTimeSeconds();
        // The "D" format uses hyphens and no dots, so splitting on '.' later gives exactly three
        // parts.
        var payload = $"{tenantId:D}.{expiry}";
        var signature = ComputeHmacHex(payload, ResolveSecret(configuration));
        return $"{payload}.{signature}";
    }

    public static bool TryValidateState(string? state, IConfiguration configuration, out Guid tenantId)
    {
        tenantId = Guid.Empty;
        if (string.IsNullOrWhiteSpace(state))
        {
            return false;
        }

        // StringSplitOptions.None keeps empty parts, so "a..b" still has three parts and then
        // fails the Guid parse.
        var parts = state.Trim().Split('.', StringSplitOptions.None);
        if (parts.Length != 3)
        {
            return false;
        }

        if (!Guid.TryParse(parts[0], out var parsedTenantId) || parsedTenantId == Guid.Empty)
        {
            return false;
        }

        // Only an expiry already in the past is rejected; an expiry equal to the current second
        // passes.
        if (!long.TryParse(parts[1], out var expiry) || expiry < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
        {
            return false;
        }

        // The payload is rebuilt in canonical form, so an uppercase Guid in the state still checks
        // against the lowercase form that was signed.
        var expectedSignature = ComputeHmacHex($"{parsedTenantId:D}.{expiry}", ResolveSecret(configuration));
        var provided = Encoding.UTF8.GetBytes(parts[2].ToLowerInvariant());
        var expected = Encoding.UTF8.GetBytes(expectedSignature);
        if (!CryptographicOperations.FixedTimeEquals(provided, expected))
        {
            return false;
        }

        // tenantId is set only here; every failure path leaves it as Guid.Empty.
        tenantId = parsedTenantId;
        return true;
    }

    /// <summary>
    /// Returns the first of six settings that is neither blank nor exactly the placeholder. With
    /// none of them set, it returns a fixed key in Development, Local or Testing and otherwise
    /// throws, so both creating and validating state fail in production.
    /// </summary>
    private static string ResolveSecret(IConfiguration configuration)
    {
        var candidates = new[]
        {
            configuration["OAuth:StateSigningKey"],
            configuration["Jwt:Key"],
            configuration["Jwt:Secret"],
            configuration["Security:ApiKey"],
            configuration["GoogleCloud:ClientSecret"],
            configuration["SocialIntegrations:Google:ClientSecret"]
        };

        foreach (var value in candidates)
        {
            if (string.IsNullOrWhiteSpace(value) ||
                value.Equals("OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            return value;
        }

        var isDevOrTest = JwtKeyResolver.IsDevelopmentOrTestingEnvironment(configuration);
        if (!isDevOrTest)
        {
            throw new InvalidOperationException("[Security Fail-Fast] No se encontró ninguna clave configurada para firmar el parámetro OAuth 'state' en Production.");
        }

        return "syrilix_oauth_state_fallback_key_local_dev_only_2026";
    }

    private static string ComputeHmacHex(string payload, string secret)
    {
        // Derives a 32-byte key with no salt and a purpose label as info. A secret shared with JWT
        // signing therefore yields a different HMAC key here.
        var derivedKeyBytes = HKDF.DeriveKey(
            HashAlgorithmName.SHA256,
            Encoding.UTF8.GetBytes(secret),
            32,
            null,
            "Syrilix.OAuthStateSigner.v1"u8.ToArray());
        var payloadBytes = Encoding.UTF8.GetBytes(payload);
        return Convert.ToHexString(HMACSHA256.HashData(derivedKeyBytes, payloadBytes)).ToLowerInvariant();
    }
}
