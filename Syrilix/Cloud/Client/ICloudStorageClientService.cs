using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Client;

/// <summary>
/// Contrato de servicio cliente para operaciones remotas de archivos en nube.
/// </summary>
public interface ICloudStorageClientService
{
    /// <summary>
    /// Obtiene la lista de archivos almacenados en la nube del Tenant.
    /// </summary>
    /// <param name="search">Término de búsqueda opcional por nombre.</param>
    /// <param name="ct">Token de cancelación.</param>
    Task<ServiceResponse<List<CloudFile>>> ListFilesAsync(
        string? search = null,
        CancellationToken ct = default);

    /// <summary>
    /// Carga un archivo en la nube a través de Multipart/Form y retorna su ID asignado en el proveedor.
    /// </summary>
    /// <param name="fileStream">Flujo del archivo.</param>
    /// <param name="fileName">Nombre del archivo original.</param>
    /// <param name="contentType">Tipo MIME del archivo.</param>
    /// <param name="ct">Token de cancelación.</param>
    Task<ServiceResponse<string>> UploadFileAsync(
        Stream fileStream,
        string fileName,
        string contentType,
        CancellationToken ct = default);

    /// <summary>
    /// Descarga el flujo binario de un archivo remoto.
    /// </summary>
    /// <param name="fileId">ID del archivo en el proveedor.</param>
    /// <param name="fileName">Nombre del archivo local a recibir.</param>
    /// <param name="ct">Token de cancelación.</param>
    Task<ServiceResponse<Stream>> DownloadFileAsync(
        string fileId,
        string fileName = "",
        CancellationToken ct = default);

    /// <summary>
    /// Elimina un archivo de la nube a través de su identificador.
    /// </summary>
    /// <param name="fileId">Identificador único del archivo en el proveedor.</param>
    /// <param name="ct">Token de cancelación.</param>
    Task<ServiceResponse<bool>> DeleteFileAsync(
        string fileId,
        CancellationToken ct = default);
}
