/*
 * Client for admin file storage. Listing, deleting and bucket queries use the inherited helpers.
 * Upload and download call HttpClient directly so they can send multipart content and return a raw
 * stream. Any exception in those two methods is caught and becomes a ServiceResponse with a file
 * error code and the exception message.
 */
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Cloud.Contracts;
using Syrilix.Tenant.Models.Admin.System;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.System;

public class StorageClientService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IStorageClientService
{
    public async Task<ServiceResponse<List<CloudFile>>> ListFilesAsync(string search = null, CancellationToken ct = default)
    {
        var url = "admin/FileStorage/list";
        // A null or empty search lists files without a filter. Otherwise the term is escaped, so
        // "a b&c" becomes ?search=a%20b%26c.
        if (!string.IsNullOrEmpty(search))
            url += $"?search={Uri.EscapeDataString(search)}";
            
        return await GetAsync<List<CloudFile>>(url, ct);
    }

    public async Task<ServiceResponse<string>> UploadFileAsync(Stream fileStream, string fileName, string contentType, CancellationToken ct = default)
    {
        var response = new ServiceResponse<string>();
        try
        {
            // Both content objects are disposed when the method returns, after the awaited POST
            // has completed.
            using var content = new MultipartFormDataContent();
            using var fileContent = new StreamContent(fileStream);
            
            // Asegurar un content type válido
            if (string.IsNullOrWhiteSpace(contentType))
                contentType = "application/octet-stream";
                
            // Parse throws on a malformed media type, and that exception lands in the catch as an
            // UploadError.
            fileContent.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse(contentType);
                
            // "file" is the form field name, and fileName is sent as the part's file name.
            content.Add(fileContent, "file", fileName);

            var httpResponse = await HttpClient.PostAsync("admin/FileStorage/upload", content, ct);
            return await HandleResponse<string>(httpResponse);
        }
        catch (Exception ex)
        {
            return response.AddError(Err.File.UploadError, ex.Message);
        }
    }

    public async Task<ServiceResponse<Stream>> DownloadFileAsync(string fileId, string fileName, CancellationToken ct = default)
    {
        var response = new ServiceResponse<Stream>();
        try
        {
            // A null fileName is sent as an empty query value.
            var httpResponse = await HttpClient.GetAsync($"admin/FileStorage/download/{fileId}?fileName={Uri.EscapeDataString(fileName ?? string.Empty)}", ct);
            if (httpResponse.IsSuccessStatusCode)
            {
                // On success the body stream is returned as-is, without buffering.
                response.Data = await httpResponse.Content.ReadAsStreamAsync(ct);
                return response;
            }
            // Only non-success statuses go through HandleResponse.
            return await HandleResponse<Stream>(httpResponse);
        }
        catch (Exception ex)
        {
            return response.AddError(Err.File.DownloadError, ex.Message);
        }
    }

    public async Task<ServiceResponse<bool>> DeleteFileAsync(string fileId, CancellationToken ct = default)
        => await DeleteAsync<bool>($"admin/FileStorage/{fileId}", ct);

    public async Task<ServiceResponse<List<string>>> GetBucketsAsync(CancellationToken ct = default)
        => await GetAsync<List<string>>("admin/FileStorage/buckets", ct);
}
