using System;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Services.Update;

/// <summary>
/// Búsqueda, descarga y aplicación de actualizaciones de la aplicación.
/// </summary>
public interface IAppUpdateService
{
    bool IsChecking { get; }
    bool IsDownloading { get; }
    bool IsUpdateDownloaded { get; }
    string? NewVersion { get; }
    /// <summary>
    /// Raised on status changes. Handlers read the properties above again.
    /// </summary>
    event Action? OnUpdateStatusChanged;

    Task CheckAndDownloadUpdatesAsync();

    /// <summary>
    /// Unlike CheckAndDownloadUpdatesAsync, this returns a result to the caller.
    /// </summary>
    Task<UpdateCheckResult> CheckForUpdatesManuallyAsync();

    Task RestartAndApplyUpdateAsync();
}
