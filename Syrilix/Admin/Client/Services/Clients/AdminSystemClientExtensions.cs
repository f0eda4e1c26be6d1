/*
 * Helpers that turn the admin API version into display text, using the sentinel
 * DisconnectedVersion whenever no version can be obtained.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public static class AdminSystemClientExtensions
{
    public const string DisconnectedVersion = "Desconectada";

    public static async Task<string> GetVersionOrDisconnectedAsync(this IAdminSystemClient client, CancellationToken ct = default)
    {
        if (client is null)
        {
            return DisconnectedVersion;
        }

        try
        {
            var version = await client.GetApiVersionAsync(ct);
            // A null client, a blank version or any exception caught below all map to the
            // sentinel, and a real version is trimmed.
            return string.IsNullOrWhiteSpace(version) ? DisconnectedVersion : version.Trim();
        }
        catch
        {
            return DisconnectedVersion;
        }
    }

    public static string FormatAdminVersionLabel(string? version)
    {
        // The comparison ignores case, so "desconectada" also yields the disconnected label, while
        // " 2.1 " becomes "Admin v2.1".
        return string.IsNullOrWhiteSpace(version) || string.Equals(version, DisconnectedVersion, StringComparison.OrdinalIgnoreCase)
            ? "Admin Desconectada"
            : $"Admin v{version.Trim()}";
    }
}
