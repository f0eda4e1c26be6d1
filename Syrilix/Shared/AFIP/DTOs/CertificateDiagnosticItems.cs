namespace Syrilix.Shared.AFIP.DTOs;

/// <summary>
/// Archivo encontrado en el directorio de certificados.
/// </summary>
public class CertificateFileInfo
{
    /// <summary>
    /// Nombre del archivo.
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// Tamaño del archivo en bytes.
    /// </summary>
    public long Size { get; set; }

    /// <summary>
    /// Fecha de última modificación.
    /// </summary>
    public DateTime LastModified { get; set; }
}

/// <summary>
/// Resultado de un paso de la prueba de conexión con AFIP.
/// </summary>
public class ConnectionTestStep
{
    /// <summary>
    /// Nombre del paso.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Indica si el paso se completó correctamente.
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// Mensaje del resultado del paso.
    /// </summary>
    public string Message { get; set; } = string.Empty;
}
