using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.System;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Cliente para verificar el estado del sistema
/// </summary>
public interface IAdminSystemClient
{
    /// <summary>
    /// Verifica que todos los servicios backend estén funcionando correctamente
    /// </summary>
    /// <returns>
    /// Resultado detallado del health-check de todos los servicios
    /// </returns>
    Task<AdminSystemHealthResult> CheckHealthAsync(CancellationToken ct = default);

    /// <summary>
    /// Obtiene la versión actual de la API
    /// </summary>
    /// <returns>Versión de la API</returns>
    Task<string> GetApiVersionAsync(CancellationToken ct = default);
}
