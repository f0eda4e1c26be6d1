/*
 * Checks a fixed update source through Velopack, downloads any newer release either in the
 * background or on demand, and then restarts into it or applies it when the process exits. A
 * single-slot semaphore serializes the two check paths: the background path gives up at once if
 * the slot is busy, while the manual path waits for it. Both paths share the lazily created
 * UpdateManager, the found UpdateInfo and the status flags. They raise OnUpdateStatusChanged after
 * each change so listeners can read the flags. The ProcessExit handler registered in the
 * constructor silently applies a downloaded update without restarting, unless an apply has already
 * begun.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Velopack;
using Velopack.Locators;
using Velopack.Sources;

namespace Syrilix.ERP.Desk.Services.Update;

public sealed class AppUpdateService : IAppUpdateService
{
    private readonly ILogger<AppUpdateService> _logger;
    private const string UpdateUrl = "https://updates.example";
    
    /// <summary>
    /// Created on the first check by either path and reused afterwards; while it is null, the exit
    /// handler and the restart method do nothing.
    /// </summary>
    private UpdateManager? _updateManager;
    private UpdateInfo? _updateInfo;
    /// <summary>
    /// Set before an apply by either the restart method or the exit handler; once it is set, the
    /// exit handler skips its own apply.
    /// </summary>
    private bool _isApplyingAndRestarting;

    public bool IsChecking { get; private set; }
    public bool IsDownloading { get; private set; }
    public bool IsUpdateDownloaded { get; private set; }
    public string? NewVersion { get; private set; }
    public event Action? OnUpdateStatusChanged;

    private readonly SemaphoreSlim _lock = new(1, 1);

    public AppUpdateService(ILogger<AppUpdateService> logger)
    {
        _logger = logger;
        AppDomain.CurrentDomain.ProcessExit += OnProcessExitApplyPendingUpdate;
    }

    /// <summary>
    /// Applies the target full release without relaunching the app. Any exception is swallowed, so
    /// nothing is thrown from the exit handler.
    /// </summary>
    private void OnProcessExitApplyPendingUpdate(object? sender, EventArgs e)
    {
        try
        {
            if (!_isApplyingAndRestarting && IsUpdateDownloaded && _updateManager != null)
            {
                if (_updateInfo?.TargetFullRelease != null)
                {
                    _isApplyingAndRestarting = true;
                    _updateManager.WaitExitThenApplyUpdates(_updateInfo.TargetFullRelease, silent: true, restart: false, restartArgs: null);
                }
            }
        }
        catch
        {
        }
    }

    public async Task CheckAndDownloadUpdatesAsync()
    {
        // A zero timeout makes this check skip rather than queue when another check or download
        // holds the lock. The return happens before the try, so Release is never called for a lock
        // that was not taken.
        if (!await _lock.WaitAsync(0))
        {
            return;
        }

        try
        {
            if (IsUpdateDownloaded)
            {
                // La versión ya está descargada, no se necesita hacer nada
                return;
            }

            IsChecking = true;
            OnUpdateStatusChanged?.Invoke();
            
            // Inicializar el manager de actualizaciones apuntando al servidor
            _updateManager ??= new UpdateManager(UpdateUrl);
            
            // Outside a Velopack install nothing is checked; the finally block still clears the
            // flags, releases the lock and raises the event.
            if (!_updateManager.IsInstalled)
            {
                _logger.LogInformation("[UpdateService] La aplicación no se ejecuta como paquete instalado por Velopack.");
                return;
            }

            _logger.LogInformation("[UpdateService] Comprobando nuevas versiones en segundo plano ({Url})...", UpdateUrl);
            
            // Comprobar actualizaciones en el servidor
            var info = await _updateManager.CheckForUpdatesAsync();
            
            if (info == null)
            {
                _logger.LogInformation("[UpdateService] La aplicación se encuentra actualizada.");
                return;
            }

            _updateInfo = info;
            // Falls back to placeholder text when the release has no version, so NewVersion is
            // non-null once an update is found.
            NewVersion = info.TargetFullRelease?.Version?.ToString() ?? "Nueva Versión";
            
            _logger.LogInformation("[UpdateService] Se encontró una nueva versión: v{Version}", NewVersion);
            
            IsChecking = false;
            IsDownloading = true;
            OnUpdateStatusChanged?.Invoke();
            
            _logger.LogInformation("[UpdateService] Descargando actualización v{Version} en segundo plano...", NewVersion);
            await _updateManager.DownloadUpdatesAsync(info);
            
            IsDownloading = false;
            IsUpdateDownloaded = true;
            
            _logger.LogInformation("[UpdateService] Actualización v{Version} descargada exitosamente en segundo plano. Queda lista para aplicar a demanda por el usuario o de forma pasiva en el próximo inicio.", NewVersion);
            
            OnUpdateStatusChanged?.Invoke();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "[UpdateService] No se pudo comprobar o descargar la actualización en segundo plano: {Message}", ex.Message);
        }
        finally
        {
            // Runs on every exit from the try, including errors and early returns, so listeners
            // get a final notification with the flags cleared.
            IsChecking = false;
            IsDownloading = false;
            _lock.Release();
            OnUpdateStatusChanged?.Invoke();
        }
    }

    public async Task<UpdateCheckResult> CheckForUpdatesManuallyAsync()
    {
        // A finished download is answered without taking the lock and without changing any state.
        if (IsUpdateDownloaded)
        {
            return new UpdateCheckResult
            {
                HasUpdate = true,
                IsDownloaded = true,
                Version = NewVersion,
                Message = $"La versión v{NewVersion} ya se encuentra descargada y lista para instalar."
            };
        }

        // Waits for the lock, unlike the background check. IsUpdateDownloaded was read before this
        // wait, so a request made during a background download checks the server again once that
        // download ends.
        await _lock.WaitAsync();
        try
        {
            _updateManager ??= new UpdateManager(UpdateUrl);

            if (!_updateManager.IsInstalled)
            {
                return new UpdateCheckResult
                {
                    HasUpdate = false,
                    Message = "La aplicación no se ejecuta desde una instalación de Velopack (modo depuración o portátil)."
                };
            }

            IsChecking = true;
            OnUpdateStatusChanged?.Invoke();

            var info = await _updateManager.CheckForUpdatesAsync();
            if (info == null)
            {
                return new UpdateCheckResult
                {
                    HasUpdate = false,
                    Message = "Tu aplicación se encuentra al día."
                };
            }

            _updateInfo = info;
            NewVersion = info.TargetFullRelease?.Version?.ToString() ?? "Nueva Versión";
            
            IsChecking = false;
            IsDownloading = true;
            OnUpdateStatusChanged?.Invoke();

            // Descargar la actualización manualmente
            await _updateManager.DownloadUpdatesAsync(info);
            
            IsDownloading = false;
            IsUpdateDownloaded = true;
            _logger.LogInformation("[UpdateService] Actualización v{Version} descargada manualmente. Esperando confirmación de reinicio.", NewVersion);
            OnUpdateStatusChanged?.Invoke();

            return new UpdateCheckResult
            {
                HasUpdate = true,
                IsDownloaded = true,
                Version = NewVersion,
                Message = $"Se descargó exitosamente la versión v{NewVersion}."
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "[UpdateService] Error durante la comprobación manual de actualizaciones: {Message}", ex.Message);
            // Errors are returned as a result with HasUpdate false and the exception message
            // instead of propagating; the finally block still runs.
            return new UpdateCheckResult
            {
                HasUpdate = false,
                Message = $"Error al buscar actualizaciones: {ex.Message}"
            };
        }
        finally
        {
            IsChecking = false;
            IsDownloading = false;
            _lock.Release();
            OnUpdateStatusChanged?.Invoke();
        }
    }

    public async Task RestartAndApplyUpdateAsync()
    {
        try
        {
            // Needs both a manager and update info found by an earlier check; otherwise only a
            // warning is logged.
            if (_updateManager != null && _updateInfo != null)
            {
                _isApplyingAndRestarting = true;
                _logger.LogInformation("[UpdateService] Reiniciando aplicación para aplicar versión v{Version}...", NewVersion);
                _updateManager.ApplyUpdatesAndRestart(_updateInfo);
            }
            else
            {
                _logger.LogWarning("[UpdateService] Se solicitó reiniciar pero no hay un paquete de actualización listo.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "[UpdateService] Error al aplicar actualización y reiniciar: {Message}", ex.Message);
            // Rethrown after logging, so the caller sees the failure.
            throw;
        }
        
        // The work above is synchronous; this only gives the async method something to await.
        await Task.CompletedTask;
    }
}

/// <summary>
/// Outcome of a manual check. HasUpdate, IsDownloaded and Version are set only when a download is
/// ready, and Message carries user-facing text for every outcome.
/// </summary>
public sealed class UpdateCheckResult
{
    public bool HasUpdate { get; set; }
    public bool IsDownloaded { get; set; }
    public string? Version { get; set; }
    public string Message { get; set; } = string.Empty;
}
