using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Contracts;

/// <summary>
/// Modelo de respuesta seguro con la configuración del contenedor de nube del Tenant.
/// </summary>
public class GetTenantCloudConfigResponse
{
    /// <summary>
    /// Identificador único de la configuración de nube.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Proveedor de almacenamiento seleccionado.
    /// </summary>
    public CloudStorageProvider Provider { get; set; }

    /// <summary>
    /// Nombre legible del proveedor.
    /// </summary>
    public string ProviderName => Provider switch
    {
        CloudStorageProvider.GoogleCloudStorage => "Google Cloud Storage",
        CloudStorageProvider.GoogleDrive => "Google Drive",
        CloudStorageProvider.AwsS3 => "Amazon Web Services (S3)",
        CloudStorageProvider.CloudflareR2 => "Cloudflare R2",
        CloudStorageProvider.AzureBlobStorage => "Microsoft Azure Blob Storage",
        _ => "Servidor Local Aislado",
    };

    /// <summary>
    /// Nombre del Bucket o contenedor configurado.
    /// </summary>
    public string BucketOrContainerName { get; set; } = string.Empty;

    /// <summary>
    /// Región configurada.
    /// </summary>
    public string? Region { get; set; }

    /// <summary>
    /// URL de dominio personalizado o CDN.
    /// </summary>
    public string? CustomDomainOrCdnUrl { get; set; }

    /// <summary>
    /// Indica si existen credenciales configuradas (por seguridad nunca se envían en texto plano).
    /// </summary>
    public bool HasCredentialsConfigured { get; set; }

    /// <summary>
    /// Indica si la integración está inactiva.
    /// </summary>
    public bool Inactive { get; set; }

    /// <summary>
    /// Fecha de última validación de conexión.
    /// </summary>
    public DateTime? LastVerifiedAt { get; set; }

    /// <summary>
    /// Mensaje de estado o validación.
    /// </summary>
    public string? StatusMessage { get; set; }
}
