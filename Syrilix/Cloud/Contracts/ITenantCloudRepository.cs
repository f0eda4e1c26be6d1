using Syrilix.Cloud.Entities;

namespace Syrilix.Cloud.Contracts;

/// <summary>
/// Contrato de repositorio para la gestión de la configuración dinámica de nube del Tenant.
/// </summary>
public interface ITenantCloudRepository
{
    /// <summary>
    /// Consulta la configuración activa y vigente del Tenant actual.
    /// </summary>
    Task<TenantCloudSetting?> GetSettingAsync(CancellationToken ct = default);

    /// <summary>
    /// Guarda o actualiza la configuración del Tenant de forma dinámica sin requerir reinicio del host.
    /// </summary>
    Task<TenantCloudSetting> SaveSettingAsync(
        TenantCloudSetting setting,
        CancellationToken ct = default);

    /// <summary>
    /// Desvincula la configuración Cloud actual eliminando las credenciales e integraciones del tenant.
    /// </summary>
    Task<bool> DisconnectAsync(CancellationToken ct = default);
}
