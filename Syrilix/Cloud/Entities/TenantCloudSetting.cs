using System.ComponentModel.DataAnnotations.Schema;
using Syrilix.Authorization.Contracts;
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Entities;

/// <summary>
/// Entidad singleton que representa la configuración de la nube del Tenant.
/// Centraliza las credenciales de almacenamiento, bucket y región.
/// </summary>
[AdminEntity]
[Table("TenantCloudSetting")]
public class TenantCloudSetting : BaseEntity, IAuditableEntity, ITenantCloudSetting
{
    /// <summary>
    /// Proveedor de almacenamiento en la nube.
    /// </summary>
    public CloudStorageProvider Provider { get; set; }

    /// <summary>
    /// Nombre del Bucket o Contenedor de Blob Storage. 
    /// </summary>
    public string BucketOrContainerName { get; set; } = string.Empty;

    /// <summary>
    /// Región del servicio (ej. us-central1, us-east-1, eastus, global).
    /// </summary>
    public string? Region { get; set; }

    /// <summary>
    /// URL pública personalizada o CDN asignada al bucket.
    /// </summary>
    public string? CustomDomainOrCdnUrl { get; set; }

    /// <summary>
    /// Credenciales de acceso encriptadas (JSON de Service Account, o claves en Base64 de IAM/Azure/R2).
    /// </summary>
    public string? EncryptedCredentials { get; set; }

    /// <summary>
    /// Indica si la integración está inactiva.
    /// </summary>
    public bool Inactive { get; set; } = false;

    /// <summary>
    /// Fecha de la última validación de conexión exitosa.
    /// </summary>
    public DateTime? LastVerifiedAt { get; set; }

    /// <summary>
    /// Último código o mensaje de error registrado de validación.
    /// </summary>
    public string? StatusMessage { get; set; }

    /// <summary>
    /// Registro de ultima actualización.
    /// </summary>
    public string? LastUpdate { get; set; }

    /// <summary>
    /// Fecha de creación.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Fecha última modificación.
    /// </summary>
    public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;

    // ── Explicit Implementations (ITenantCloudSetting) ──────────────────
    Guid ITenantCloudSetting.Id 
    { 
        // The explicit interface Id forwards to the inherited Id, so reads through
        // ITenantCloudSetting see the same value as the entity.
        get => Id; 
        // Writes through the interface change the entity's own Id, which is the key of this
        // singleton row.
        set => Id = value; 
    }
}
