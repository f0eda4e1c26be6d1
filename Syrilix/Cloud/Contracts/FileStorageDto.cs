namespace Syrilix.Cloud.Contracts;

/// <summary>
/// Representación segura y estructurada de un archivo adjunto en la nube.
/// </summary>
public class FileStorageDto
{
    /// <summary>
    /// Identificador único en base de datos (FileStorage.Id).
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Nombre del contenedor/bucket del almacenamiento.
    /// </summary>
    public string? BucketName { get; set; }

    /// <summary>
    /// Nombre unico en la nube (path completo).
    /// </summary>
    public string? ObjectName { get; set; }

    /// <summary>
    /// Nombre original cargado por el usuario.
    /// </summary>
    public string? OriginalFileName { get; set; }

    /// <summary>
    /// MIME content type.
    /// </summary>
    public string? ContentType { get; set; }

    /// <summary>
    /// Tamaño del archivo en bytes.
    /// </summary>
    public long FileSize { get; set; }

    /// <summary>
    /// Clasificación de uso.
    /// </summary>
    public string? FileType { get; set; }

    /// <summary>
    /// Entidad acoplada.
    /// </summary>
    public Guid? RelatedEntityId { get; set; }

    /// <summary>
    /// Nombre de tabla padre.
    /// </summary>
    public string? RelatedEntityType { get; set; }

    /// <summary>
    /// Orden en galerías.
    /// </summary>
    public int? DisplayOrder { get; set; }

    /// <summary>
    /// Si es la imagen principal.
    /// </summary>
    public bool IsPrimary { get; set; }

    /// <summary>
    /// Creador.
    /// </summary>
    public string? CreatedBy { get; set; }

    /// <summary>
    /// Fecha de carga.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    /// <summary>
    /// Fecha de ultima modificación.
    /// </summary>
    public DateTime? UpdatedAt { get; set; }

    /// <summary>
    /// Borrado lógico.
    /// </summary>
    public bool Inactive { get; set; }

    /// <summary>
    /// Datos extendidos.
    /// </summary>
    public string? Metadata { get; set; }
}
