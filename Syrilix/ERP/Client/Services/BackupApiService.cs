/*
 * Client for the server's backup endpoints: creating and restoring backups, reading the database
 * size, listing cloud backups, testing the cloud connection, downloading a backup file to disk and
 * uploading cloud credentials. Each request is preceded by EnsureAuthorizationHeader from the base
 * class. The create, restore and upload calls turn failures into errors on a ServiceResponse. The
 * read-only calls swallow exceptions and return a fallback such as a disconnected DatabaseInfo, an
 * empty list or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Tenant.Models.Database;
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Body of backup/database-size; only the byte count is read.
/// </summary>
internal sealed class DatabaseSizeResponse
{
    public long SizeInBytes { get; set; }
}

internal sealed class TestConnectionResponse
{
    public bool Connected { get; set; }
}

/// <summary>
/// Body of a 400 reply to a restore; ErrorMessage takes precedence over Message.
/// </summary>
internal sealed class RestoreErrorResponse
{
    public string? Message { get; set; }
    public string? ErrorMessage { get; set; }
}

public class BackupApiService : BaseApiService, IBackupApiService
{
    /// <summary>
    /// Relative path resolved against HttpClient's base address; the other endpoints are written as
    /// literal "backup/..." paths.
    /// </summary>
    private const string BackupBase = "backup";
    private readonly IHttpClientFactory _httpClientFactory;

    public BackupApiService(HttpClient httpClient, IAuthStateService authStateService, IHttpClientFactory? httpClientFactory = null) : base(httpClient, authStateService)
    {
        // May be null; UploadCredentialsAsync then falls back to the injected HttpClient.
        _httpClientFactory = httpClientFactory!;
    }

    public async Task<ServiceResponse<BackupResponse>> CreateBackupAsync(BackupRequest request, CancellationToken ct = default)
    {
        var sr = new ServiceResponse<BackupResponse>();
        try
        {
            EnsureAuthorizationHeader();
            var response = await HttpClient.PostAsJsonAsync(BackupBase, request, ct);
            if (response.IsSuccessStatusCode)
            {
                // The server replies with a ServiceResponse envelope that is returned as-is; an
                // empty body becomes an EmptyServerResponse error.
                return await response.Content.ReadFromJsonAsync<ServiceResponse<BackupResponse>>(ct) ?? sr.AddError(Err.Net.EmptyServerResponse);
            }
            var content = await response.Content.ReadAsStringAsync(ct);
            // Non-success replies report the status code together with the raw response body.
            return sr.AddError($"Error al crear el backup: {response.StatusCode} - {content}");
        }
        catch (HttpRequestException ex)
        {
            return sr.AddError(Err.Net.ConnectionError, ex.Message);
        }
        catch (Exception ex)
        {
            return sr.AddError(Err.Common.UnexpectedError, ex.Message);
        }
    }

    public async Task<ServiceResponse<RestoreResponse>> RestoreBackupAsync(RestoreRequest request, CancellationToken ct = default)
    {
        var sr = new ServiceResponse<RestoreResponse>();
        try
        {
            EnsureAuthorizationHeader();
            var response = await HttpClient.PostAsJsonAsync("backup/restore", request, ct);
            if (response.IsSuccessStatusCode)
            {
                // Unlike CreateBackupAsync, the body here is a bare RestoreResponse. Any 2xx marks
                // the restore as successful, even with an empty body.
                var result = await response.Content.ReadFromJsonAsync<RestoreResponse>(ct);
                sr.Data = result ?? new RestoreResponse();
                sr.Data.Success = true;
                return sr;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                var errorResult = await response.Content.ReadFromJsonAsync<RestoreErrorResponse>(ct);
                // Fallback chain: ErrorMessage, then Message, then the reason phrase, then fixed
                // text. A non-JSON body makes the read throw and ends in the UnexpectedError
                // branch.
                return sr.AddError(errorResult?.ErrorMessage ?? errorResult?.Message ?? response.ReasonPhrase ?? "Error al restaurar");
            }
            return sr.AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase);
        }
        catch (HttpRequestException ex)
        {
            return sr.AddError(Err.Net.ConnectionError, ex.Message);
        }
        catch (Exception ex)
        {
            return sr.AddError(Err.Common.UnexpectedError, ex.Message);
        }
    }

    public async Task<DatabaseInfo?> GetDatabaseAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthorizationHeader();
            var response = await HttpClient.GetAsync("backup/database-size", ct);
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadFromJsonAsync<DatabaseSizeResponse>(ct);
                // A success reply without a body still counts as connected, with size 0.
                return new DatabaseInfo { IsConnected = true, DatabaseSize = result?.SizeInBytes ?? 0L };
            }
        }
        catch { }
        // Reached on any non-success status or exception, so callers cannot tell a failed request
        // from an unreachable database.
        return new DatabaseInfo { IsConnected = false };
    }

    public async Task<List<CloudFile>> ListCloudBackupsAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthorizationHeader();
            var response = await HttpClient.GetAsync("backup/cloud-list", ct);
            if (response.IsSuccessStatusCode)
                return await response.Content.ReadFromJsonAsync<List<CloudFile>>(ct) ?? new();
        }
        catch { }
        return new List<CloudFile>();
    }

    public async Task<bool> TestConnectionAsync(CancellationToken ct = default)
    {
        try
        {
            EnsureAuthorizationHeader();
            var response = await HttpClient.GetAsync("backup/test-connection", ct);
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadFromJsonAsync<TestConnectionResponse>(ct);
                // A 2xx reply without a body reads as not connected.
                return result?.Connected ?? false;
            }
        }
        catch { }
        return false;
    }

    public async Task<bool> DownloadBackupToLocalFileAsync(string remoteFilePath, string localDestinationPath, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthorizationHeader();
            // Escaping keeps slashes, spaces and ampersands in the remote path from breaking the
            // query string.
            var url = $"backup/download?filePath={Uri.EscapeDataString(remoteFilePath)}";
            // ResponseHeadersRead lets the body stream to disk instead of being buffered whole in
            // memory.
            using var response = await HttpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct);
            if (!response.IsSuccessStatusCode) return false;

            var folder = Path.GetDirectoryName(localDestinationPath);
            // The folder is empty for a bare file name, in which case the file goes to the current
            // directory.
            if (!string.IsNullOrWhiteSpace(folder) && !Directory.Exists(folder)) Directory.CreateDirectory(folder);

            await using var remoteStream = await response.Content.ReadAsStreamAsync(ct);
            // FileMode.Create overwrites an existing file; 81920 is the copy buffer size in bytes.
            await using var localStream = new FileStream(localDestinationPath, FileMode.Create, FileAccess.Write, FileShare.None, 81920, useAsync: true);
            await remoteStream.CopyToAsync(localStream, ct);
            return true;
        }
        catch { return false; }
    }

    public async Task<ServiceResponse<bool>> UploadCredentialsAsync(MultipartFormDataContent content, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthorizationHeader();
            // Uses the named "AdminApiClient" when a factory is available, since the endpoint is
            // not under the backup base.
            var client = _httpClientFactory != null ? _httpClientFactory.CreateClient("AdminApiClient") : HttpClient;
            string baseUrl = client.BaseAddress?.ToString() ?? string.Empty;
            // Avoids doubling the prefix: with a base address ending in "/api/", the path omits
            // "api/"; with a bare host base, it adds it.
            string path = baseUrl.EndsWith("/api/", StringComparison.OrdinalIgnoreCase) || baseUrl.EndsWith("/api", StringComparison.OrdinalIgnoreCase)
                ? "CloudConfig/upload-credentials"
                : "api/CloudConfig/upload-credentials";
            var response = await client.PostAsync(path, content, ct);
            // The body is read whatever the status code, so the server's envelope decides success;
            // a non-JSON error body throws and is reported through the catch.
            var result = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);
            if (result == null) return new ServiceResponse<bool>().AddError("Respuesta vacía del servidor");
            return result;
        }
        catch (Exception ex)
        {
            return new ServiceResponse<bool>().AddError(ex.Message);
        }
    }
}
