namespace Syrilix.ERP.Client.Services;

using Syrilix.Shared.Models;
using Syrilix.Shared.Models.System;

/// <summary>
/// Servicio para verificar la salud y estado de la API
/// </summary>
public class HealthCheckService : BaseApiService, IHealthCheckService
{
    public HealthCheckService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    /// <summary>
    /// Verifica la salud de la API
    /// </summary>
    public async Task<ServiceResponse<HealthCheckResponse>> CheckHealthAsync(CancellationToken ct = default)
    {
        // The base GetAsync is used, so the health result arrives wrapped in ServiceResponse like
        // any other call.
        return await GetAsync<HealthCheckResponse>("health", ct);
    }
}
