/*
 * Periodically resends sales that SaleService queued offline. Each timer tick runs
 * SyncPendingSalesAsync, which resends every pending sale with the fallback disabled, deletes each
 * one that succeeds, and raises OnSyncCompleted if any went through. A busy flag makes a pass that
 * starts while another is running return at once.
 */
using Syrilix.ERP.Models.Shared;
using System.Timers;

namespace Syrilix.ERP.Client.Services;

public interface ISyncService
{
    Task StartBackgroundSyncAsync();
    Task SyncPendingSalesAsync();
    event Action OnSyncCompleted;
}

public class SyncService : ISyncService, IDisposable
{
    private readonly ILocalPersistenceService _localPersistence;
    private readonly ISaleService _saleService;
    private System.Timers.Timer? _timer;
    private bool _isSyncing;
    public event Action? OnSyncCompleted;

    public SyncService(ILocalPersistenceService localPersistence, ISaleService saleService)
    {
        _localPersistence = localPersistence;
        _saleService = saleService;
    }

    public Task StartBackgroundSyncAsync()
    {
        if (_timer == null)
        {
            // The interval is 30000 ms, so a pass is attempted every 30 seconds, and AutoReset
            // keeps the timer repeating. A second start call finds the timer already set and does
            // nothing.
            _timer = new System.Timers.Timer(30000);
            _timer.Elapsed += async (sender, e) => await SyncPendingSalesAsync();
            _timer.AutoReset = true;
            _timer.Start();
        }
        return Task.CompletedTask;
    }

    public async Task SyncPendingSalesAsync()
    {
        if (_isSyncing) return;
        try
        {
            _isSyncing = true;
            var pendingSales = await _localPersistence.GetPendingSalesAsync();
            if (pendingSales is null || pendingSales.Count == 0) return;

            bool verifySync = false;

            foreach (var sale in pendingSales)
            {
                var localId = sale.Id;
                // The local id is saved in localId before the sale's Id is cleared, because it is
                // the key needed to delete the stored copy after a successful send.
                sale.Id = Guid.Empty;
                
                // With the fallback off, a send failure throws into the outer catch and ends the
                // whole pass; unsent sales stay stored for the next tick.
                var result = await _saleService.SaveSaleAsync(sale, enableOfflineFallback: false);
                
                if (result is not null && result.Status)
                {
                    await _localPersistence.DeletePendingSaleAsync(localId);
                    verifySync = true;
                }
            }

            if (verifySync) OnSyncCompleted?.Invoke();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error en Sync: {ex.Message}");
        }
        finally
        {
            _isSyncing = false;
        }
    }

    public void Dispose()
    {
        _timer?.Stop();
        _timer?.Dispose();
    }
}
