/*
 * Declares background syncing of pending sales and an event raised when a sync completes.
 */
using Syrilix.Shared.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

public interface ISyncService
{
    Task StartBackgroundSyncAsync();
    Task SyncPendingSalesAsync();
    event Action OnSyncCompleted;
}
