using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;

namespace Syrilix.Cloud.Contracts;

/// <summary>
/// Petición para guardar la configuración de la nube del Tenant.
/// </summary>
public class SaveTenantCloudConfigRequest
{
    /// <summary>
    /// Proveedor de almacenamiento en la nube seleccionado.
    /// </summary>
    public CloudStorageProvider Provider { get; set; }

    /// <summary>
    /// Nombre del Bucket o Contenedor.
    /// </summary>
    public string BucketOrContainerName { get; set; } = string.Empty;

    /// <summary>
    /// Región del bucket.
    /// </summary>
    public string? Region { get; set; }

    /// <summary>
    /// URL pública o CDN.
    /// </summary>
    public string? CustomDomainOrCdnUrl { get; set; }

    /// <summary>
    /// JSON de Service Account (GCP), o Access Key / Secret Key combinados.
    /// Se enviarán a texto plano hacia el backend, donde se encriptarán antes de persistir.
    /// </summary>
    [Sensitive]
    public string? CredentialsJsonOrKey { get; set; }

    /// <summary>
    /// Indica si la configuración está inactiva.
    /// </summary>
    public bool Inactive { get; set; } = false;
}
