/*
 * Counts failed logins per key in a process-local, case-insensitive dictionary and locks the key
 * for 15 minutes on the fifth failure. IsLockedOut reports an active lock and removes an expired
 * one. RecordFailureAndGetMessage counts a failure, starts the lock and returns either the generic
 * message or the lockout message. Reset forgets one key and ClearAll forgets all of them. The
 * state exists only in this process's memory.
 */
using System;
using System.Collections.Concurrent;

namespace Syrilix.Shared.Security;

/// <summary>
/// Tracker in-memory con expiración para bloquear intentos de login tras múltiples fallos.
/// </summary>
public static class LoginLockoutTracker
{
    public const int MaxFailedAttempts = 5;
    public static readonly TimeSpan DefaultLockoutDuration = TimeSpan.FromMinutes(15);
    public const string InvalidCredentialsMessage = "Credenciales inválidas.";

    /// <summary>
    /// Attempts counts failures; LockedUntil is a UTC expiry that is null until the limit is
    /// reached.
    /// </summary>
    private static readonly ConcurrentDictionary<string, (int Attempts, DateTime? LockedUntil)> AttemptsMap =
        new(StringComparer.OrdinalIgnoreCase);

    public static string BuildKey(string appScope, string tenantIdentifier, string userIdentifier)
    {
        var normalizedAppScope = string.IsNullOrWhiteSpace(appScope) ? "GLOBAL" : appScope.Trim().ToUpperInvariant();
        var normalizedTenant = string.IsNullOrWhiteSpace(tenantIdentifier) ? "default" : tenantIdentifier.Trim().ToLowerInvariant();
        var normalizedUser = string.IsNullOrWhiteSpace(userIdentifier) ? "anonymous" : userIdentifier.Trim().ToLowerInvariant();
        return $"{normalizedAppScope}:{normalizedTenant}:{normalizedUser}";
    }

    public static bool IsLockedOut(string key, out string lockoutErrorMessage)
    {
        lockoutErrorMessage = string.Empty;
        if (string.IsNullOrWhiteSpace(key))
        {
            return false;
        }

        var now = DateTime.UtcNow;
        if (AttemptsMap.TryGetValue(key, out var current) && current.LockedUntil.HasValue)
        {
            if (now < current.LockedUntil.Value)
            {
                // Rounds the time left up and never below 1: 4.2 minutes left shows 5, and 10
                // seconds shows 1.
                var minutesLeft = Math.Max(1, (int)Math.Ceiling((current.LockedUntil.Value - now).TotalMinutes));
                lockoutErrorMessage = $"Cuenta bloqueada temporalmente por reiterados intentos fallidos. Intenta nuevamente en {minutesLeft} minuto(s).";
                return true;
            }

            // Once the lock has expired the entry is dropped, so the next failure starts counting
            // again from 1.
            AttemptsMap.TryRemove(key, out _);
        }

        return false;
    }

    public static string RecordFailureAndGetMessage(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return InvalidCredentialsMessage;
        }

        var now = DateTime.UtcNow;
        // A first failure stores (1, null). The update lambda only computes a new tuple, so it
        // gives the same result if the dictionary retries it under contention.
        var updated = AttemptsMap.AddOrUpdate(
            key,
            _ => (1, null),
            (_, current) =>
            {
                // A failure after an expired lock that was never cleared restarts the count
                // instead of adding to it.
                if (current.LockedUntil.HasValue && now >= current.LockedUntil.Value)
                {
                    return (1, null);
                }

                var nextAttempts = current.Attempts + 1;
                // The fifth failure sets the expiry to now plus 15 minutes. Later failures during
                // the lock keep raising the count, but the ?? keeps the existing expiry, so the
                // lock is not extended.
                var nextLockedUntil = nextAttempts >= MaxFailedAttempts
                    ? current.LockedUntil ?? now.Add(DefaultLockoutDuration)
                    : (DateTime?)null;

                return (nextAttempts, nextLockedUntil);
            });

        if (updated.LockedUntil.HasValue && now < updated.LockedUntil.Value)
        {
            var minutesLeft = Math.Max(1, (int)Math.Ceiling((updated.LockedUntil.Value - now).TotalMinutes));
            return $"Cuenta bloqueada temporalmente por reiterados intentos fallidos. Intenta nuevamente en {minutesLeft} minuto(s).";
        }

        // Failures one to four get the same text as wrong credentials.
        return InvalidCredentialsMessage;
    }

    public static void Reset(string key)
    {
        if (!string.IsNullOrWhiteSpace(key))
        {
            AttemptsMap.TryRemove(key, out _);
        }
    }

    public static void ClearAll()
    {
        AttemptsMap.Clear();
    }
}
