#nullable enable

namespace Syrilix.Tenant.Models.Database;

/// <summary>
/// Destino de un respaldo de base de datos generado.
/// </summary>
public enum BackupDestination
{
    /// <summary>
    /// Explicit numbers keep stored values stable even if members are reordered.
    /// </summary>
    Local = 0,
    Cloud = 1,
    Download = 2
}
