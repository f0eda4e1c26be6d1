/*
 * Builds multipart/form-data posts and sends them to an endpoint the caller supplies. A post can
 * carry one browser file, one in-memory byte array or several browser files, plus optional plain
 * text fields. Each method calls EnsureAuthorizationHeader first, then posts and passes the
 * response to the inherited HandleResponse. Connection failures, timeouts and any other exception
 * become a ServiceResponse with an error code instead of being thrown. None of these methods takes
 * a cancellation token.
 */
namespace Syrilix.ERP.Client.Services;

using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Components.Forms;

/// <summary>
/// Servicio REST para subida de archivos (binarios)
/// </summary>
public class FileUploadService : BaseApiService, IFileUploadService
{
    public FileUploadService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    /// <summary>
    /// Sube un archivo al servidor vía multipart/form-data
    /// </summary>
    public async Task<ServiceResponse<TResponse>> UploadFileAsync<TResponse>(
        string endpoint, 
        IBrowserFile file,
        Dictionary<string, string>? additionalFields = null)
    {
        try
        {
            EnsureAuthorizationHeader();

            // Disposing formData when the method ends also disposes every part added to it,
            // including the stream content and therefore the file stream.
            using var formData = new MultipartFormDataContent();
            
            // Agregar el archivo
            using var fileStream = file.OpenReadStream(maxAllowedSize: 5 * 1024 * 1024); // 5MB
            // The read stream above is capped at 5 * 1024 * 1024 = 5,242,880 bytes. A larger file
            // fails while it is being read and ends up in the generic catch as UnexpectedError.
            var fileContent = new StreamContent(fileStream);
            // If the browser reports an empty ContentType, this constructor throws, and the error
            // also lands in the generic catch.
            fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
            // The server has to bind the part named "file", and file.Name becomes its file name.
            formData.Add(fileContent, "file", file.Name);

            // Agregar campos adicionales si existen
            if (additionalFields != null)
            {
                foreach (var field in additionalFields)
                {
                    // Each extra field becomes its own text part, named by its dictionary key.
                    formData.Add(new StringContent(field.Value), field.Key);
                }
            }

            // PostAsync gets no cancellation token, so only an HttpClient timeout can cancel it.
            // That timeout surfaces below as TaskCanceledException.
            var response = await HttpClient.PostAsync(endpoint, formData);
            return await HandleResponse<TResponse>(response);
        }
        catch (HttpRequestException ex)
        {
            return new ServiceResponse<TResponse>()
                .AddError(Err.Net.ConnectionError, ex.Message);
        }
        catch (TaskCanceledException)
        {
            // A timeout is reported as RequestTimeoutSimple, and the exception message is dropped.
            return new ServiceResponse<TResponse>()
                .AddError(Err.Net.RequestTimeoutSimple);
        }
        catch (Exception ex)
        {
            // Anything else, such as an oversized file or an invalid content type, is reported as
            // UnexpectedError with its message kept.
            return new ServiceResponse<TResponse>()
                .AddError(Err.Common.UnexpectedError, ex.Message);
        }
    }

    /// <summary>
    /// Sube desde un array de bytes
    /// </summary>
    public async Task<ServiceResponse<TResponse>> UploadFileFromBytesAsync<TResponse>(
        string endpoint,
        byte[] fileBytes,
        string fileName,
        string contentType,
        Dictionary<string, string>? additionalFields = null)
    {
        try
        {
            EnsureAuthorizationHeader();

            using var formData = new MultipartFormDataContent();
            
            // The byte array is wrapped as it is. contentType comes from the caller, so the same
            // rule as above applies: an empty value makes the header constructor throw.
            var fileContent = new ByteArrayContent(fileBytes);
            fileContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);
            formData.Add(fileContent, "file", fileName);

            if (additionalFields != null)
            {
                foreach (var field in additionalFields)
                {
                    formData.Add(new StringContent(field.Value), field.Key);
                }
            }

            var response = await HttpClient.PostAsync(endpoint, formData);
            return await HandleResponse<TResponse>(response);
        }
        catch (HttpRequestException ex)
        {
            return new ServiceResponse<TResponse>()
                .AddError(Err.Net.ConnectionError, ex.Message);
        }
        catch (TaskCanceledException)
        {
            return new ServiceResponse<TResponse>().AddError(Err.Net.RequestTimeoutSimple);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<TResponse>()
                .AddError(Err.Common.UnexpectedError, ex.Message);
        }
    }

    /// <summary>
    /// Sube múltiples archivos
    /// </summary>
    public async Task<ServiceResponse<TResponse>> UploadMultipleFilesAsync<TResponse>(
        string endpoint,
        List<IBrowserFile> files,
        Dictionary<string, string>? additionalFields = null)
    {
        try
        {
            EnsureAuthorizationHeader();

            // The streams in the loop get no using. Each StreamContent is owned by formData, and
            // disposing formData closes every file stream.
            using var formData = new MultipartFormDataContent();
            
            // Agregar todos los archivos (los streams se liberan junto con formData)
            for (int i = 0; i < files.Count; i++)
            {
                var file = files[i];
                // Each file gets the 5,242,880-byte limit on its own. The combined size is not
                // capped here.
                var fileStream = file.OpenReadStream(maxAllowedSize: 5 * 1024 * 1024);
                var fileContent = new StreamContent(fileStream);
                fileContent.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);
                // All files share the part name "files", so the server receives them as repeated
                // parts of one field. An empty list sends only the extra fields.
                formData.Add(fileContent, "files", file.Name);
            }

            // Agregar campos adicionales
            if (additionalFields != null)
            {
                foreach (var field in additionalFields)
                {
                    formData.Add(new StringContent(field.Value), field.Key);
                }
            }

            var response = await HttpClient.PostAsync(endpoint, formData);
            return await HandleResponse<TResponse>(response);
        }
        catch (HttpRequestException ex)
        {
            return new ServiceResponse<TResponse>()
                .AddError(Err.Net.ConnectionError, ex.Message);
        }
        catch (TaskCanceledException)
        {
            return new ServiceResponse<TResponse>().AddError(Err.Net.RequestTimeoutSimple);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<TResponse>()
                .AddError(Err.Common.UnexpectedError, ex.Message);
        }
    }
}
