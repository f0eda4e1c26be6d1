using System.Collections.Concurrent;
using System.Security.Claims;

namespace Syrilix.Authorization.Contracts
{
    /// <summary>
    /// Guarda de rotación de contraseña temporal (<c>MustChangePassword</c> en Auth).
    /// Cuando la cuenta tiene pendiente rotación, el JWT lleva <c>pwd_change_required=true</c> y el middleware
    /// lo acepta solo en paths "allowed" (change-password, logout, validate, profile, refresh-token,
    /// active-modules, version, health) hasta que la rotación ocurra → el JWT ya no tiene la claim.
    /// </summary>
    public static class PasswordChangeGuard
    {
        public const string ClaimType = "pwd_change_required";
        /// <summary>
        /// Process-local map of user id to the UTC time of the last rotation. It is not persisted
        /// and starts empty after a restart.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, DateTime> _passwordRotatedAt = new();

        public const string BlockedMessageJson =
            "{\"status\":false,\"errorCode\":\"PASSWORD_CHANGE_REQUIRED\",\"message\":\"Debe actualizar su contraseña temporal antes de acceder al sistema.\"}";

        public static bool TokenRequiresPasswordChange(ClaimsPrincipal? principal)
        {
            return string.Equals(principal?.FindFirst(ClaimType)?.Value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Removes the rotation mark, so IsKnownRotated becomes false again. Guid.Empty is ignored.
        /// </summary>
        public static void MarkPasswordChangeRequired(Guid userId)
        {
            if (userId != Guid.Empty)
                _passwordRotatedAt.TryRemove(userId, out _);
        }

        /// <summary>
        /// Stores the rotation time; IsKnownRotated checks only presence, never the timestamp.
        /// </summary>
        public static void ClearPasswordChangeRequired(Guid userId)
        {
            if (userId != Guid.Empty)
                _passwordRotatedAt[userId] = DateTime.UtcNow;
        }

        public static bool IsKnownRotated(Guid userId) => userId != Guid.Empty && _passwordRotatedAt.ContainsKey(userId);

        public static bool IsAllowedPath(string? requestPath)
        {
            if (string.IsNullOrWhiteSpace(requestPath)) return false;
            // Trailing slashes are trimmed, so "/auth/logout/" matches. Suffix matching lets any
            // route prefix pass, e.g. "/api/v1/auth/logout". Only "/health" must match exactly.
            string path = requestPath.TrimEnd('/');
            return path.Equals("/health", StringComparison.OrdinalIgnoreCase)
                || AllowedPathSuffixes.Any(s => path.EndsWith(s, StringComparison.OrdinalIgnoreCase));
        }

        private static readonly string[] AllowedPathSuffixes =
        {
            "/auth/change-password",
            "/auth/logout",
            "/auth/validate",
            "/auth/profile",
            "/auth/refresh-token",
            "/auth/refresh",
            "/auth/active-modules",
            "/users/change-password",
            "/system/version"
        };
    }
}
