/*
 * Carries the second login step and the checks around it. IssueChallengeToken signs a user-bound
 * token with an expiry; the client returns it in VerifyTwoFactorRequest, and
 * ValidateChallengeAndCheckLockout checks lockout, signature, user and expiry without looking at
 * Code. The caller then reports its code check through RecordTwoFactorOutcome, which drives a
 * per-user failure counter held in a static dictionary in this process's memory.
 * ResolveSafeClientUrl separately picks the origin for password reset links.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Syrilix.Shared.Serialization;

namespace Syrilix.Authorization.Contracts
{
    public class VerifyTwoFactorRequest
    {
        public Guid UserId { get; set; }
        public string Code { get; set; } = string.Empty;
        public bool RememberMe { get; set; }
        /// <summary>
        /// Token firmado con TTL emitido por el login cuando las credenciales primarias son válidas.
        /// </summary>
        [Sensitive]
        public string? ChallengeToken { get; set; }
    }

    /// <summary>
    /// Desafío 2FA firmado HMAC-SHA256 emitido tras credenciales primarias válidas, con control de intentos fallidos.
    /// </summary>
    public static class TwoFactorChallengeGuard
    {
        /// <summary>
        /// 5 intentos fallidos ⇒ 15 min de bloqueo temporal.
        /// </summary>
        private const int MaxFailedAttempts = 5;
        /// <summary>
        /// Per user: consecutive failures and, once locked, the UTC lockout end; a success, or an
        /// expired lockout seen during validation, removes the entry.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, (int Count, DateTime? LockoutUntil)> _attempts = new();

        /// <summary>
        /// Emite un desafío 2FA firmado HMAC-SHA256 con TTL. “Reciente” queda reducido a <paramref name="lifetime"/>.
        /// Formato del token: <c>{userId:N}:{expUnixSeconds}:{randomHex}.{hmacHexLower}</c>.
        /// </summary>
        public static string IssueChallengeToken(Guid userId, string signingSecret, TimeSpan? lifetime = null)
        {
            TimeSpan ttl = lifetime ?? TimeSpan.FromMinutes(5);
            long exp = DateTimeOffset.UtcNow.Add(ttl).ToUnixTimeSeconds();
            // Eight random bytes give 16 lowercase hex characters, so two tokens for the same user
            // and expiry still differ.
            string nonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
            // The N format writes the Guid as 32 hex digits without hyphens, so colons and the
            // final dot appear only as separators for the parser below.
            string content = $"{userId:N}:{exp}:{nonce}";
            string sig = ComputeHmacHex(content, signingSecret);
            return content + "." + sig;
        }

        /// <summary>
        /// Valida el token y el contador de intentos fallidos. Mensaje en español para que la página
        /// muestre la causa exacta: token inválido/expirado vs. lockout activo con cuenta regresiva.
        /// </summary>
        public static bool ValidateChallengeAndCheckLockout(Guid userId, string? challengeToken, string signingSecret, out string errorMessage)
        {
            // Lockout is checked before anything else, so a locked user gets the countdown even
            // with a valid token.
            if (_attempts.TryGetValue(userId, out var attempt) && attempt.LockoutUntil is { } lockoutUntil)
            {
                if (DateTime.UtcNow < lockoutUntil)
                {
                    // Example: 14 minutes 10 seconds left gives Ceiling(14.17) = 15, and 20
                    // seconds left gives 1.
                    int remainingMinutes = Math.Max(1, (int)Math.Ceiling((lockoutUntil - DateTime.UtcNow).TotalMinutes));
                    errorMessage = $"Verificación 2FA bloqueada temporalmente por intentos fallidos. Intente nuevamente en {remainingMinutes} minuto(s).";
                    return false;
                }
                // An expired lockout drops the whole entry, so the count restarts and the next
                // failure is recorded as 1.
                _attempts.TryRemove(userId, out _);
            }

            if (userId == Guid.Empty || string.IsNullOrWhiteSpace(challengeToken) || string.IsNullOrWhiteSpace(signingSecret))
            {
                errorMessage = "Sesión de desafío 2FA inválida o ausente. Ingrese nuevamente su usuario y contraseña.";
                return false;
            }

            // Issued content has no dots, so the last dot splits off the signature; a missing or
            // leading dot, or nothing after it, is malformed.
            int sep = challengeToken.LastIndexOf('.');
            if (sep <= 0 || sep >= challengeToken.Length - 1)
            {
                errorMessage = "Token de desafío 2FA malformado.";
                return false;
            }

            string content = challengeToken[..sep];
            string providedHex = challengeToken[(sep + 1)..];
            string expectedHex = ComputeHmacHex(content, signingSecret);
            // The signature is checked before any field is read, so user id and expiry come only
            // from signed content; lowercasing the provided hex also accepts upper-case
            // signatures, and different lengths compare unequal.
            if (!CryptographicOperations.FixedTimeEquals(
                    System.Text.Encoding.UTF8.GetBytes(providedHex.ToLowerInvariant()),
                    System.Text.Encoding.UTF8.GetBytes(expectedHex)))
            {
                errorMessage = "Token de desafío 2FA inválido.";
                return false;
            }

            string[] parts = content.Split(':');
            // Only the first two fields are read; the nonce is not parsed. A validly signed token
            // issued for another user still fails here.
            if (parts.Length < 2 || !Guid.TryParseExact(parts[0], "N", out var tokenUserId) || tokenUserId != userId
                || !long.TryParse(parts[1], out var exp))
            {
                errorMessage = "Token de desafío 2FA no corresponde al usuario.";
                return false;
            }
            // The token stays valid through its expiry second and is refused only once the current
            // Unix time is past it.
            if (DateTimeOffset.UtcNow.ToUnixTimeSeconds() > exp)
            {
                errorMessage = "El desafío 2FA ha expirado. Ingrese nuevamente su contraseña.";
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }

        public static void RecordTwoFactorOutcome(Guid userId, bool success)
        {
            if (userId == Guid.Empty) return;
            if (success)
            {
                _attempts.TryRemove(userId, out _);
                return;
            }
            // First failure stores (1, no lockout). On the fifth, count 5 reaches
            // MaxFailedAttempts and lockout becomes now plus 15 minutes; a further failure
            // recorded while locked raises the count and resets the end to now plus 15 minutes.
            _attempts.AddOrUpdate(userId,
                _ => (1, (DateTime?)null),
                (_, current) =>
                {
                    int newCount = current.Count + 1;
                    DateTime? lockout = newCount >= MaxFailedAttempts ? DateTime.UtcNow.AddMinutes(15) : null;
                    return (newCount, lockout);
                });
        }

        /// <summary>
        /// Canal de cliente del correo <b>Restablecer contraseña</b>. Acepta <paramref name="requestedClientUrl"/>
        /// solo si su origen coincide con el del <paramref name="fallbackBaseUrl"/> configurado, o con
        /// <paramref name="extraAllowedOrigins"/>, o es localhost cuando <paramref name="allowLocalhost"/> lo permite;
        /// si no, devuelve el <paramref name="fallbackBaseUrl"/> configurado — el empalme siempre parte de un origen conocido.
        /// </summary>
        public static string ResolveSafeClientUrl(
            string? requestedClientUrl,
            string fallbackBaseUrl,
            IEnumerable<string>? extraAllowedOrigins = null,
            bool allowLocalhost = false)
        {
            // Fallback is trimmed and loses its trailing slash; if blank or the
            // OVERRIDE_VIA_ENV_VAR text it becomes empty, so the method can return an empty
            // string.
            string fallback = IsConfiguredOrigin(fallbackBaseUrl)
                ? fallbackBaseUrl.Trim().TrimEnd('/')
                : string.Empty;

            if (string.IsNullOrWhiteSpace(requestedClientUrl)
                || !Uri.TryCreate(requestedClientUrl.Trim(), UriKind.Absolute, out var requested)
                || (requested.Scheme != Uri.UriSchemeHttp && requested.Scheme != Uri.UriSchemeHttps))
            {
                return fallback;
            }

            string host = requested.Host.ToLowerInvariant();
            bool allowed = allowLocalhost && (host == "localhost" || host == "127.0.0.1");
            // Authority keeps a non-default port and drops path and query, so only scheme, host
            // and port are compared and returned.
            string candidateOrigin = requested.Scheme + "://" + requested.Authority;

            if (!allowed && extraAllowedOrigins is not null)
            {
                allowed = extraAllowedOrigins.Any(o =>
                    IsConfiguredOrigin(o)
                    && Uri.TryCreate(o.Trim(), UriKind.Absolute, out Uri? u)
                    && string.Equals(
                        u!.Scheme + "://" + u.Authority,
                        candidateOrigin,
                        StringComparison.OrdinalIgnoreCase));
            }

            if (!allowed && !string.IsNullOrEmpty(fallback)
                && Uri.TryCreate(fallback, UriKind.Absolute, out Uri? fallbackUri))
            {
                allowed = string.Equals(
                    fallbackUri!.Scheme + "://" + fallbackUri.Authority,
                    candidateOrigin,
                    StringComparison.OrdinalIgnoreCase);
            }

            // Accepted requests return only the origin; rejected ones return the configured base,
            // which may still carry its own path.
            return allowed ? candidateOrigin : fallback;
        }

        private static bool IsConfiguredOrigin(string? value)
        {
            return !string.IsNullOrWhiteSpace(value)
                && !string.Equals(value.Trim(), "OVERRIDE_VIA_ENV_VAR", StringComparison.OrdinalIgnoreCase);
        }

        private static string ComputeHmacHex(string payload, string secret)
        {
            byte[] key = System.Text.Encoding.UTF8.GetBytes(secret);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(payload);
            // Lowercase hex is what IssueChallengeToken appends and what the validator compares
            // against.
            byte[] signature = HMACSHA256.HashData(key, bytes);
            return Convert.ToHexString(signature).ToLowerInvariant();
        }
    }
}
