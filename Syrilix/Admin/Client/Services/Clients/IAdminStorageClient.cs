using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Cliente para gestión de archivos
/// </summary>
public interface IAdminStorageClient
{
    /// <summary>
    /// Construye la URL para obtener previsualización de un archivo
    /// </summary>
    string BuildPreviewUrl(Guid fileStorageId, Guid? tenantId = null);

    /// <summary>
    /// Obtiene el contenido binario de previsualización de un archivo
    /// </summary>
    Task<(byte[] content, string mimeType)?> GetPreviewAsync(
        Guid fileStorageId,
        Guid? tenantId = null,
        CancellationToken ct = default);
}
