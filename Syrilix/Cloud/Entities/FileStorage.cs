using System.ComponentModel.DataAnnotations.Schema;
using Syrilix.Shared.Entities;

namespace Syrilix.Cloud.Entities;

/// <summary>
/// Registro persistente de archivos almacenados en la nube de Syrilix.
/// </summary>
[Table("FileStorage")]
public class FileStorage : BaseEntity
{
    /// <summary>
    /// Nombre del contenedor/bucket de almacenamiento donde reside el archivo.
    /// </summary>
    public string? BucketName { get; set; }

    /// <summary>
    /// Nombre asignado por el sistema en el proveedor.
    /// </summary>
    public string? ObjectName { get; set; }

    /// <summary>
    /// Nombre original con el que fue cargado por el usuario.
    /// </summary>
    public string? OriginalFileName { get; set; }

    /// <summary>
    /// Tipo MIME detectado del archivo.
    /// </summary>
    public string? ContentType { get; set; }

    /// <summary>
    /// Tamaño del archivo en bytes.
    /// </summary>
    public long FileSize { get; set; }

    /// <summary>
    /// Clasificación funcional del documento (ej. "Factura", "Imagen de Producto", "Adjunto de Tarea").
    /// </summary>
    public string? FileType { get; set; }

    /// <summary>
    /// ID de la entidad corporativa relacionada con este archivo (ej. Product.ProductId, Customer.CustomerId).
    /// </summary>
    public Guid? RelatedEntityId { get; set; }

    /// <summary>
    /// Nombre descriptivo de la tabla/entidad padre (ej. "Product", "Customer").
    /// </summary>
    public string? RelatedEntityType { get; set; }

    /// <summary>
    /// Orden de presentación de la imagen en galerías.
    /// </summary>
    public int? DisplayOrder { get; set; }

    /// <summary>
    /// Marca si este archivo es la imagen o documento principal del registro relacionado.
    /// </summary>
    public bool IsPrimary { get; set; }

    /// <summary>
    /// Usuario propietario o creador.
    /// </summary>
    public string? CreatedBy { get; set; }

    /// <summary>
    /// Fecha en la que el archivo fue cargado.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Fecha del último cambio de propiedades o reemplazo.
    /// </summary>
    public DateTime? UpdatedAt { get; set; }

    /// <summary>
    /// Estado logico inactivo.
    /// </summary>
    public bool Inactive { get; set; }

    /// <summary>
    /// Datos extendidos en formato JSON.
    /// </summary>
    public string? Metadata { get; set; }
}
