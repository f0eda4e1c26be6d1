using System;
using System.Threading.Tasks;
using Syrilix.Shared.Models.System;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Tracks the connectivity state of the client and the availability of the backend.
    /// </summary>
    public interface IConnectivityStatusService : IDisposable
    {
        bool IsOffline { get; }
        bool IsSyncing { get; }
        bool IsAdminOnline { get; }
        long? AdminLatencyMs { get; }
        string AdminVersion { get; }
        string AdminStatusMessage { get; }
        HealthCheckResponse LastReport { get; }

        /// <summary>
        /// OnChange carries no arguments, so subscribers re-read the properties above after it
        /// fires.
        /// </summary>
        event Action OnChange;

        /// <summary>
        /// StartPolling is synchronous, while CheckStatusAsync performs a single awaited check.
        /// </summary>
        void StartPolling();
        Task CheckStatusAsync();
    }
}
