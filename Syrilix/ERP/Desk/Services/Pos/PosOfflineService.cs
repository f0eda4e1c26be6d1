/*
 * Keeps POS sales made without the server in a local queue and sends them to the server later.
 * SaveOfflineSaleAsync stamps and stores a sale. StartSyncWorker starts a loop that calls
 * SyncPendingSalesAsync every 60 seconds while connectivity reports online. That method sends each
 * queued sale, removes those the server accepts and raises OnSyncCompleted if any went through.
 * SyncPendingSalesAsync can also be called directly.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Services.Pos;

/// <summary>
/// Servicio de comando para la guarda y sincronización automática de ventas POS locales/offline.
/// </summary>
public class PosOfflineService : IDisposable
{
    private readonly ILocalPersistenceService _localPersistence;
    private readonly ISaleService _saleService;
    private readonly IConnectivityStatusService _connectivityService;
    private readonly ISnackbar _snackbar;
    private readonly ILogger<PosOfflineService> _logger;

    private PeriodicTimer? _timer;
    private CancellationTokenSource? _cts;
    private Task? _syncTask;
    /// <summary>
    /// True for the length of one sync pass. A call that finds it true returns at once instead of
    /// sending the same queued sales a second time.
    /// </summary>
    private bool _isSyncing = false;

    public event Action? OnSyncCompleted;

    public PosOfflineService(
        ILocalPersistenceService localPersistence,
        ISaleService saleService,
        IConnectivityStatusService connectivityService,
        ISnackbar snackbar,
        ILogger<PosOfflineService> logger)
    {
        _localPersistence = localPersistence;
        _saleService = saleService;
        _connectivityService = connectivityService;
        _snackbar = snackbar;
        _logger = logger;
    }

    /// <summary>
    /// Guarda una venta localmente marcada como contingencia.
    /// </summary>
    public async Task SaveOfflineSaleAsync(SaveSaleRequest sale)
    {
        // A sale without an id gets a new Guid here. DeletePendingSaleAsync later uses that id as
        // the key to drop the sale from the queue after a successful sync.
        if (sale.Id == Guid.Empty)
        {
            sale.Id = Guid.NewGuid();
        }

        sale.Source = Models.SourceCode.PosOffline;

        await _localPersistence.SavePendingSaleAsync(sale);
        _logger.LogInformation("Venta offline guardada localmente con ID temporal: {Id}", sale.Id);
    }

    public async Task<List<SaveSaleRequest>> GetPendingSalesAsync()
    {
        return await _localPersistence.GetPendingSalesAsync();
    }

    public async Task DeleteOfflineSaleAsync(Guid localId)
    {
        await _localPersistence.DeletePendingSaleAsync(localId);
        _logger.LogInformation("Venta offline eliminada de la cola local: {Id}", localId);
    }

    /// <summary>
    /// Inicia el bucle periódico en segundo plano para reintentar sincronizar ventas offline.
    /// </summary>
    public void StartSyncWorker()
    {
        // A non-null timer means the worker has already started, so repeated calls do not start a
        // second loop.
        if (_timer != null)
        {
            return; // Ya está corriendo
        }

        _cts = new CancellationTokenSource();
        _timer = new PeriodicTimer(TimeSpan.FromSeconds(60));
        _syncTask = RunSyncLoopAsync(_cts.Token);

        _logger.LogInformation("Worker de sincronización offline iniciado.");
    }

    private async Task RunSyncLoopAsync(CancellationToken ct)
    {
        try
        {
            // The first tick comes 60 seconds after start, not immediately. Cancelling the token
            // in Dispose makes this await throw OperationCanceledException, which ends the loop
            // quietly.
            while (await _timer!.WaitForNextTickAsync(ct))
            {
                if (!_connectivityService.IsOffline)
                {
                    await SyncPendingSalesAsync();
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Ciclo cancelado normalmente
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error en el ciclo del worker de sincronización.");
        }
    }

    /// <summary>
    /// Ejecuta el proceso de sincronización manual o programada.
    /// </summary>
    public async Task SyncPendingSalesAsync()
    {
        if (_isSyncing) return;
        _isSyncing = true;

        try
        {
            var pendingSales = await _localPersistence.GetPendingSalesAsync();
            if (pendingSales == null || pendingSales.Count == 0)
            {
                return;
            }

            _logger.LogInformation("Sincronizando {Count} ventas pendientes...", pendingSales.Count);
            bool anySynced = false;

            foreach (var sale in pendingSales)
            {
                try
                {
                    // A sale is deleted locally only when the server returns Status true. A
                    // rejected sale stays queued and is retried on the next pass.
                    var response = await _saleService.SaveContingencySaleAsync(sale);
                    if (response.Status)
                    {
                        await _localPersistence.DeletePendingSaleAsync(sale.Id);
                        anySynced = true;
                        _logger.LogInformation("Venta {Id} sincronizada correctamente con el servidor.", sale.Id);
                    }
                    else
                    {
                        _logger.LogWarning("Fallo al sincronizar venta {Id}: {Error}", sale.Id, response.Error.ErrorMessage);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Error de red al sincronizar venta {Id}", sale.Id);
                    // A thrown exception stops the whole pass, so this sale and all later ones
                    // stay queued for the next tick rather than each failing in turn.
                    break;
                }
            }

            // The snackbar message and OnSyncCompleted fire once per pass, and only when at least
            // one sale was accepted.
            if (anySynced)
            {
                _snackbar.Add("Se sincronizaron las ventas locales pendientes con el servidor.", Severity.Success);
                OnSyncCompleted?.Invoke();
            }
        }
        finally
        {
            _isSyncing = false;
        }
    }

    public void Dispose()
    {
        _cts?.Cancel();
        _cts?.Dispose();
        _timer?.Dispose();
    }
}
