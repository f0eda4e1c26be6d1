using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Client;

/// <summary>
/// Contrato de servicio cliente encargado de unificar las operaciones HTTP remotas hacia los endpoints de Cloud Configuration.
/// </summary>
public interface ITenantCloudClientService
{
    /// <summary>
    /// Consulta la configuración de nube actual del Tenant en el servidor.
    /// </summary>
    Task<ServiceResponse<GetTenantCloudConfigResponse>> GetConfigAsync(CancellationToken ct = default);

    /// <summary>
    /// Guarda (Crea o Actualiza) las credenciales e integraciones de almacenamiento del Tenant.
    /// </summary>
    Task<ServiceResponse<GetTenantCloudConfigResponse>> SaveConfigAsync(
        SaveTenantCloudConfigRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Envía credenciales al servidor para probar la conexión con el bucket remoto.
    /// </summary>
    Task<ServiceResponse<TestCloudConnectionResponse>> TestConnectionAsync(
        SaveTenantCloudConfigRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene la URL de conexión mediante Google OAuth 2.0.
    /// </summary>
    Task<ServiceResponse<string>> GetGoogleAuthUrlAsync(CancellationToken ct = default);

    /// <summary>
    /// Desconecta la cuenta de Google vinculada a la nube del Tenant actual.
    /// </summary>
    Task<ServiceResponse<bool>> DisconnectGoogleAsync(CancellationToken ct = default);
}
