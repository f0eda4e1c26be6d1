/*
 * Client for database backup administration under admin/DatabaseBackup, with every call going
 * through BaseApiService helpers that return a ServiceResponse. The server can be asked to create
 * a backup or to stream one straight back, either buffered into a byte array or as an open stream.
 * Stored backups are listed by name and fetched by file name. Backups kept in cloud storage are
 * listed as CloudFile entries and streamed by file id. A tenant's schema names can also be listed
 * by tenant id.
 */
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Database;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.Database;

public class BackupClientService : BaseApiService, IBackupClientService
{
    private const string ApiBase = "admin/DatabaseBackup";

    public BackupClientService(HttpClient httpClient, Security.IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<BackupResponse>> CreateBackupAsync(BackupRequest request, CancellationToken ct = default)
    {
        return await PostAsync<BackupResponse>("admin/DatabaseBackup/backup", request, ct);
    }

    public async Task<ServiceResponse<byte[]>> DownloadDirectBackupBytesAsync(BackupRequest request, CancellationToken ct = default)
    {
        // Posts the same request to the same route as the stream variant, but the helper returns
        // the whole file as a byte array held in memory.
        return await PostAndDownloadAsync("admin/DatabaseBackup/download-direct", request, ct);
    }

    public async Task<ServiceResponse<Stream>> DownloadDirectBackupStreamAsync(BackupRequest request, CancellationToken ct = default)
    {
        return await PostStreamAsync("admin/DatabaseBackup/download-direct", request, ct);
    }

    public async Task<ServiceResponse<List<string>>> GetBackupsAsync(CancellationToken ct = default)
    {
        // The bare prefix route returns the stored backups as a list of name strings.
        return await GetAsync<List<string>>(ApiBase, ct);
    }

    public async Task<ServiceResponse<Stream>> DownloadBackupAsync(string filename, CancellationToken ct = default)
    {
        // The file name is escaped so that spaces, & or ? inside it cannot break the query string.
        return await GetStreamAsync($"admin/DatabaseBackup/download?filename={Uri.EscapeDataString(filename)}", ct);
    }

    public async Task<ServiceResponse<List<string>>> GetTenantSchemasAsync(Guid tenantId, CancellationToken ct = default)
    {
        return await GetAsync<List<string>>($"{ApiBase}/schemas/{tenantId}", ct);
    }

    public async Task<ServiceResponse<List<CloudFile>>> ListCloudBackupsAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<CloudFile>>("admin/DatabaseBackup/cloud-list", ct);
    }

    public async Task<ServiceResponse<Stream>> DownloadCloudBackupStreamAsync(string fileId, string? fileName = null, CancellationToken ct = default)
    {
        // fileName is appended only when it has non-whitespace text. fileId is escaped into the
        // route, so a slash inside it becomes %2F and stays a single segment.
        var query = string.IsNullOrWhiteSpace(fileName) ? string.Empty : $"?fileName={Uri.EscapeDataString(fileName)}";
        return await GetStreamAsync($"admin/DatabaseBackup/cloud-download/{Uri.EscapeDataString(fileId)}{query}", ct);
    }
}
