using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Contracts;

/// <summary>
/// Contrato de la configuración de la nube del Tenant.
/// </summary>
public interface ITenantCloudSetting
{
    /// <summary>
    /// Identificador único de la configuración.
    /// </summary>
    Guid Id { get; set; }

    /// <summary>
    /// Proveedor de almacenamiento en la nube.
    /// </summary>
    CloudStorageProvider Provider { get; set; }

    /// <summary>
    /// Nombre del Bucket o Contenedor.
    /// </summary>
    string BucketOrContainerName { get; set; }

    /// <summary>
    /// Región del servicio.
    /// </summary>
    string? Region { get; set; }

    /// <summary>
    /// URL pública personalizada o CDN.
    /// </summary>
    string? CustomDomainOrCdnUrl { get; set; }

    /// <summary>
    /// Credenciales de acceso encriptadas.
    /// </summary>
    string? EncryptedCredentials { get; set; }

    /// <summary>
    /// Indica si la integración está inactiva.
    /// </summary>
    bool Inactive { get; set; }

    /// <summary>
    /// Fecha de la última validación de conexión exitosa.
    /// </summary>
    DateTime? LastVerifiedAt { get; set; }

    /// <summary>
    /// Último mensaje de estado o validación.
    /// </summary>
    string? StatusMessage { get; set; }

    /// <summary>
    /// Registro de ultima actualización.
    /// </summary>
    string? LastUpdate { get; set; }

    /// <summary>
    /// Fecha de creación.
    /// </summary>
    DateTime CreatedAt { get; set; }

    /// <summary>
    /// Fecha última modificación.
    /// </summary>
    DateTime UpdatedAt { get; set; }
}
