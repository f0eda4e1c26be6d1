using System;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace Syrilix.Shared.Security;

/// <summary>
/// Guardia de secretos catastróficos para entornos Production.
/// Aborta el arranque preventivo si una configuración crítica se detecta con placeholders locales.
/// </summary>
public static class ProductionSecretsGuard
{
    /// <summary>
    /// Placeholders conocidos que jamás deben estar configurados en Producción.
    /// </summary>
    private static readonly string[] KnownInsecurePlaceholders =
    {
        "OVERRIDE_VIA_ENV_VAR",
        "CHANGE_ME",
        "YourSuperSecretKeyThatShouldBeAtLeast32CharactersLongForProduction!",
        "syrilix_development_symmetric_security_key_32_bytes_long",
        "super_secret_development_key_32_chars_min",
        "SyrilixCoreMasterKeyVault2026",
        "SyrilixCoreMasterKeySocialOps2026"
    };

    /// <summary>
    /// Valida la existencia de secretos esenciales (Jwt:Key, Security:ApiKey) en el entorno.
    /// Lanza una excepción de fail-fast si se detecta un intento de arrancar Producción con secretos inseguros.
    /// </summary>
    /// <param name="configuration">Configuración activa.</param>
    /// <param name="environmentName">Nombre del entorno (ej. "Production", "Staging", "Development").</param>
    /// <param name="jwtConfigKey">Clave de configuración del Jwt a validar (por defecto 'Jwt:Key').</param>
    /// <param name="requireManagementApiKey">Obliga a que el backend reciba una Security:ApiKey sana incluso si la app no usa el flujo legacy.</param>
    /// <param name="requireJwtSecret">Si es false, no exige un secreto JWT sano; útil para backends que validan JWT dinámico o RSA.</param>
    /// <param name="requireRsaPrivateKey">Si es true, exige que Security:RsaPrivateKeyPem / RsaPrivateKey / ADMIN_RSA_PRIVATE_KEY esté configurada de forma segura en Producción.</param>
    public static void ValidateOrThrow(IConfiguration configuration, string environmentName, string jwtConfigKey = "Jwt:Key", bool requireManagementApiKey = false, bool requireJwtSecret = true, bool requireRsaPrivateKey = false)
    {
        // Runs before the environment check, so CustomEncrypt is configured in every environment,
        // not only Production.
        CustomEncrypt.ConfigureFromConfiguration(configuration);

        // Only the name "Production" (any case) is checked, so "Staging" and every other name skip
        // all checks.
        if (!string.Equals(environmentName, "Production", StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        if (requireRsaPrivateKey)
        {
            // FirstConfiguredValue returns the placeholder when it is the only value set, which
            // lets the placeholder list below reject it.
            var rsaKey = JwtKeyResolver.FirstConfiguredValue(configuration,
                "Security:RsaPrivateKeyPem",
                "Security:RsaPrivateKey",
                "ADMIN_RSA_PRIVATE_KEY"
            );

            if (string.IsNullOrWhiteSpace(rsaKey) ||
                KnownInsecurePlaceholders.Any(p => string.Equals(rsaKey.Trim(), p, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException(
                    "[Security Fail-Fast] Arranque abortado en Production: 'Security:RsaPrivateKeyPem' (Security__RsaPrivateKeyPem / ADMIN_RSA_PRIVATE_KEY) no está configurado.");
            }
        }

        if (requireJwtSecret)
        {
            // jwtConfigKey is tried first and the usual names follow. A repeated name only costs
            // an extra lookup.
            var jwtSecret = JwtKeyResolver.FirstConfiguredValue(configuration, jwtConfigKey, "Jwt:Key", "Jwt:Secret", "JWT_KEY", "JWT_SECRET");
            // Counts trimmed characters, whereas JwtKeyResolver counts UTF-8 bytes. A key of 16
            // two-byte characters passes there but fails here.
            if (string.IsNullOrWhiteSpace(jwtSecret) || jwtSecret.Trim().Length < 32 ||
                KnownInsecurePlaceholders.Any(p => string.Equals(jwtSecret.Trim(), p, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException(
                    $"[Security Fail-Fast] Arranque abortado en Production: '{jwtConfigKey}' (Jwt__Key) no está configurado o conserva un valor placeholder inseguro.");
            }
        }

        // This key is optional unless requireManagementApiKey is set. Without that flag it is
        // validated only when a real, non-placeholder value is present.
        var mgmtSecret = JwtKeyResolver.FirstConfiguredValue(configuration, "Security:ApiKey", "Settings:ManagementApiKey", "MANAGEMENT_API_KEY");

        // Without requireManagementApiKey, a value equal to the placeholder is treated as absent
        // and the block is skipped.
        if (requireManagementApiKey || (!string.IsNullOrWhiteSpace(mgmtSecret) && !string.Equals(mgmtSecret.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase)))
        {
            // A value must have at least 16 trimmed characters and must not end with "!Local".
            if (string.IsNullOrWhiteSpace(mgmtSecret) ||
                mgmtSecret.Trim().Length < 16 ||
                string.Equals(mgmtSecret.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase) ||
                mgmtSecret.Trim().EndsWith("!Local", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(
                    "[Security Fail-Fast] Arranque abortado en Production: 'Security:ApiKey' / 'Settings:ManagementApiKey' no está configurado o utiliza clave local de desarrollo.");
            }
        }
    }
}
