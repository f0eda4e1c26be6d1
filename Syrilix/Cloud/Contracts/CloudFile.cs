namespace Syrilix.Cloud.Contracts;

/// <summary>
/// Representa un archivo en la nube.
/// </summary>
public class CloudFile
{
    /// <summary>
    /// ID unico del archivo en el proveedor.
    /// </summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Nombre del archivo.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Tipo de contenido.
    /// </summary>
    public string ContentType { get; set; } = string.Empty;

    /// <summary>
    /// Tamaño en bytes.
    /// </summary>
    public long? Size { get; set; }

    /// <summary>
    /// Fecha de creación.
    /// </summary>
    public DateTime? CreatedTime { get; set; }

    /// <summary>
    /// URL de visualización o descarga directa.
    /// </summary>
    public string? WebViewLink { get; set; }
}
