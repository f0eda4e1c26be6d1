using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.System;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service for querying the health status and diagnostics data of the backend.
    /// </summary>
    public interface IHealthCheckService
    {
        /// <summary>
        /// Performs a diagnostic check of the backend including latency and current version.
        /// </summary>
        Task<ServiceResponse<HealthCheckResponse>> CheckHealthAsync(CancellationToken ct = default);
    }
}
