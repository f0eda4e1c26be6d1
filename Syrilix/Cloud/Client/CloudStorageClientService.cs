/*
 * Calls the server's CloudStorage endpoints to list, upload, download and delete files, and
 * returns every outcome as a ServiceResponse rather than throwing. Each method gets its relative
 * path from BuildUrl and sends it through the injected HttpClient. List, upload and delete pass
 * the HTTP reply to ReadServiceResponseAsync, which turns it into a result. Download instead hands
 * back the raw body stream. Any exception inside a method becomes an error with a message specific
 * to that operation.
 */
using System.IO;
using System.Net.Http.Json;
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Client;

/// <summary>
/// Implementación cliente para consumo remoto desde Blazor del Storage genérico de Archivos en Nube.
/// </summary>
public class CloudStorageClientService : ICloudStorageClientService
{
    /// <summary>
    /// Whether the "api/" prefix is added depends on the base address of this client.
    /// </summary>
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Inicializa una nueva instancia del servicio cliente de Archivos en Nube.
    /// </summary>
    /// <param name="httpClient">Cliente HTTP configurado.</param>
    public CloudStorageClientService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    private string BuildUrl(string endpoint)
    {
        var baseUrl = _httpClient.BaseAddress?.ToString() ?? string.Empty;
        if (baseUrl.EndsWith("/api/") || baseUrl.EndsWith("/api"))
            return endpoint.TrimStart('/');
        return "api/" + endpoint.TrimStart('/');
    }

    private static async Task<ServiceResponse<T>> ReadServiceResponseAsync<T>(
        HttpResponseMessage httpResponse,
        CancellationToken ct)
    {
        ServiceResponse<T>? payload = null;
        try
        {
            // A declared length of zero skips parsing, but an unknown (null) length still attempts
            // a read.
            if (httpResponse.Content.Headers.ContentLength != 0)
            {
                payload = await httpResponse.Content.ReadFromJsonAsync<ServiceResponse<T>>(ct);
            }
        }
        catch
        {
            // Ignoramos errores de deserialización de cuerpo si el servidor retorna texto plano
        }

        if (httpResponse.IsSuccessStatusCode)
        {
            // A success status without a parsable body still yields an error result, so callers
            // never get a successful response with no payload.
            return payload ?? new ServiceResponse<T>().AddError(Err.Net.EmptyServerResponse);
        }

        // When the status is a failure, the server's own failed payload is preferred, then its
        // message, and last the code and reason; for example, a 404 with no body gives
        // HttpCodeReason with 404 and "Not Found".
        if (payload != null && !payload.Status)
        {
            return payload;
        }

        if (payload != null && !string.IsNullOrWhiteSpace(payload.Message))
        {
            return new ServiceResponse<T>().AddError(payload.Message);
        }

        return new ServiceResponse<T>().AddError(
            Err.Net.HttpCodeReason,
            (int)httpResponse.StatusCode,
            httpResponse.ReasonPhrase);
    }

    /// <summary>
    /// Consulta lista de archivos almacenados en la nube del Tenant.
    /// </summary>
    public async Task<ServiceResponse<List<CloudFile>>> ListFilesAsync(
        string? search = null,
        CancellationToken ct = default)
    {
        try
        {
            var endpoint = BuildUrl("CloudStorage/list");
            if (!string.IsNullOrEmpty(search))
            {
                // The term is escaped, so "a b" is sent as "a%20b"; a null or empty search sends
                // no query string.
                endpoint += $"?search={Uri.EscapeDataString(search)}";
            }

            using var httpResponse = await _httpClient.GetAsync(endpoint, ct);
            return await ReadServiceResponseAsync<List<CloudFile>>(httpResponse, ct);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<List<CloudFile>>().AddError(Err.File.ListError, ex.Message);
        }
    }

    /// <summary>
    /// Carga un archivo remoto en la nube del Tenant.
    /// </summary>
    public async Task<ServiceResponse<string>> UploadFileAsync(
        Stream fileStream,
        string fileName,
        string contentType,
        CancellationToken ct = default)
    {
        try
        {
            using var content = new MultipartFormDataContent();
            // Disposing the form content when the method ends also disposes the caller's
            // fileStream, so that stream cannot be reused after upload.
            using var streamContent = new StreamContent(fileStream);
            // A malformed contentType throws here and is returned as an UploadError.
            streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
            
            // The form field is named "file" and carries fileName as its file name.
            content.Add(streamContent, "file", fileName);

            var endpoint = BuildUrl("CloudStorage/upload");
            using var response = await _httpClient.PostAsync(endpoint, content, ct);
            
            return await ReadServiceResponseAsync<string>(response, ct);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<string>().AddError(Err.File.UploadError, ex.Message);
        }
    }

    /// <summary>
    /// Descarga un archivo almacenado en la nube del Tenant.
    /// </summary>
    public async Task<ServiceResponse<Stream>> DownloadFileAsync(
        string fileId,
        string fileName = "",
        CancellationToken ct = default)
    {
        try
        {
            var escapedId = Uri.EscapeDataString(fileId);
            var escapedName = string.IsNullOrEmpty(fileName) ? "" : $"?fileName={Uri.EscapeDataString(fileName)}";
            // An id "a/b" with name "x y.pdf" gives
            // "CloudStorage/download/a%2Fb?fileName=x%20y.pdf".
            var endpoint = string.IsNullOrEmpty(fileName) ? $"CloudStorage/download/{escapedId}" : $"CloudStorage/download/{escapedId}{escapedName}";
            var baseUrl = BuildUrl(endpoint);

            // The response is not disposed and its body is not buffered, because the returned
            // stream reads from it; the caller owns that stream.
            var httpResponse = await _httpClient.GetAsync(baseUrl, HttpCompletionOption.ResponseHeadersRead, ct);
            
            if (httpResponse.IsSuccessStatusCode)
            {
                var stream = await httpResponse.Content.ReadAsStreamAsync(ct);
                return new ServiceResponse<Stream>
                {
                    Data = stream
                };
            }

            // This path does not read a server error payload; the text uses the status enum name,
            // such as "NotFound".
            return new ServiceResponse<Stream>().AddError($"Error del servidor al descargar archivo: {httpResponse.StatusCode}");
        }
        catch (Exception ex)
        {
            return new ServiceResponse<Stream>().AddError(Err.File.DownloadError, ex.Message);
        }
    }

    /// <summary>
    /// Elimina un archivo específico de la nube del Tenant.
    /// </summary>
    public async Task<ServiceResponse<bool>> DeleteFileAsync(
        string fileId,
        CancellationToken ct = default)
    {
        try
        {
            // Escaping keeps an id that contains "/" inside a single path segment.
            var endpoint = BuildUrl("CloudStorage/" + Uri.EscapeDataString(fileId));
            using var response = await _httpClient.DeleteAsync(endpoint, ct);
            
            return await ReadServiceResponseAsync<bool>(response, ct);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<bool>().AddError(Err.File.DeleteError, ex.Message);
        }
    }
}
