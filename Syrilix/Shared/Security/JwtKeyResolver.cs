/*
 * Picks the JWT signing key from configuration and stops startup outside development when the key
 * is missing, a placeholder or too short. Resolve(IConfiguration) takes the first usable value
 * among four setting names, works out the environment, and passes both to Resolve(string, bool).
 * That method returns the built-in fallback key only when IsInvalid rejects the configured value
 * and the environment is Development or Local. The environment helpers read host settings first,
 * then process variables, and default to Production, so a host with no environment set is treated
 * as production.
 */
using System;
using System.Text;
using Microsoft.Extensions.Configuration;

namespace Syrilix.Shared.Security;

/// <summary>
/// Resolves the JWT signing key with fail-fast protection.
/// </summary>
public static class JwtKeyResolver
{
    /// <summary>
    /// Returned only by Resolve(string, bool), and only in Development or Local.
    /// </summary>
    public const string DevelopmentFallbackKey =
        "syrilix_development_symmetric_security_key_32_bytes_long";

    /// <summary>
    /// Measured in UTF-8 bytes, not characters (see IsInvalid).
    /// </summary>
    public const int MinimumKeyBytes = 32;

    public static string Resolve(IConfiguration configuration)
    {
        var key = FirstConfiguredValue(configuration, "Jwt:Key", "Jwt:Secret", "JWT_KEY", "JWT_SECRET");
        var isDevelopment = IsDevelopmentEnvironment(configuration);
        return Resolve(key, isDevelopment);
    }

    /// <summary>
    /// Skips blank names and blank values. It returns the first value that is not the placeholder.
    /// If every non-blank value is the placeholder, it returns the first of those so the caller can
    /// still reject it. Example: Jwt:Key="OVERRIDE_VIA_ENV_VAR" and JWT_KEY="abc" gives "abc"; the
    /// placeholder alone gives the placeholder; nothing set gives null.
    /// </summary>
    public static string? FirstConfiguredValue(IConfiguration configuration, params string[] keys)
    {
        string? firstConfiguredValue = null;

        foreach (var key in keys)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                continue;
            }

            var value = configuration[key];
            if (string.IsNullOrWhiteSpace(value))
            {
                continue;
            }

            // Kept even when it is the placeholder, so a placeholder-only configuration is not
            // reported as missing.
            firstConfiguredValue ??= value;

            if (value.Trim().Equals("OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            return value;
        }

        return firstConfiguredValue;
    }

    public static string Resolve(string? key, bool isDevelopment)
    {
        if (!IsInvalid(key))
        {
            // Safe to dereference because IsInvalid returns true for null.
            return key!;
        }

        if (!isDevelopment)
        {
            throw new InvalidOperationException(
                "Jwt:Key no está configurada, es un placeholder o tiene menos de 32 bytes. " +
                "Defina una clave segura mediante variable de entorno antes de iniciar fuera de Development.");
        }

        return DevelopmentFallbackKey;
    }

    public static bool IsInvalid(string? key)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return true;
        }

        if (key.Equals("OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (key.StartsWith("YourSuperSecretKey", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // Example: 31 ASCII characters is 31 bytes and is rejected; 16 two-byte characters such as
        // "ñ" make 32 bytes and are accepted.
        return Encoding.UTF8.GetByteCount(key) < MinimumKeyBytes;
    }

    public static bool IsDevelopmentEnvironment(IConfiguration configuration)
    {
        // The first non-null source wins, so a configuration value overrides a process environment
        // variable of the same name.
        var environment =
            configuration["ASPNETCORE_ENVIRONMENT"]
            ?? configuration["DOTNET_ENVIRONMENT"]
            ?? configuration["environment"]
            ?? Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT")
            ?? Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT")
            ?? "Production";

        // Testing is not accepted here, so a Testing environment without a valid key throws in
        // Resolve.
        return environment.Equals("Development", StringComparison.OrdinalIgnoreCase) ||
               environment.Equals("Local", StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsDevelopmentOrTestingEnvironment(IConfiguration? configuration)
    {
        // Configuration may be null; the null-conditional reads then fall through to process
        // variables.
        var environment =
            configuration?["ASPNETCORE_ENVIRONMENT"]
            ?? configuration?["DOTNET_ENVIRONMENT"]
            ?? configuration?["environment"]
            ?? Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT")
            ?? Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT")
            ?? "Production";

        return IsDevelopmentOrTestingName(environment);
    }

    public static bool IsDevelopmentOrTestingName(string? environmentName)
    {
        // A blank name is never treated as development.
        return !string.IsNullOrWhiteSpace(environmentName) &&
               (environmentName.Equals("Development", StringComparison.OrdinalIgnoreCase) ||
                environmentName.Equals("Local", StringComparison.OrdinalIgnoreCase) ||
                environmentName.Equals("Testing", StringComparison.OrdinalIgnoreCase));
    }
}
