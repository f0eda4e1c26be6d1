/*
 * Contract for database backup work: create and restore backups, list cloud backup files, read
 * database info, test the connection, upload credentials as multipart form content, and download a
 * remote backup to a local path. Only create, restore and credential upload return ServiceResponse
 * wrappers; the others return raw values.
 */
using Syrilix.Cloud.Contracts;
using Syrilix.Tenant.Models.Database;
using Syrilix.Shared.Models;


namespace Syrilix.ERP.Client.Services
{
    public interface IBackupApiService
    {
        Task<ServiceResponse<BackupResponse>> CreateBackupAsync(BackupRequest request, CancellationToken ct = default);
        Task<ServiceResponse<RestoreResponse>> RestoreBackupAsync(RestoreRequest request, CancellationToken ct = default);
        Task<List<CloudFile>> ListCloudBackupsAsync(CancellationToken ct = default);
        Task<DatabaseInfo> GetDatabaseAsync(CancellationToken ct = default);
        Task<bool> TestConnectionAsync(CancellationToken ct = default);
        Task<ServiceResponse<bool>> UploadCredentialsAsync(MultipartFormDataContent content, CancellationToken ct = default);
        Task<bool> DownloadBackupToLocalFileAsync(string remoteFilePath, string localDestinationPath, CancellationToken ct = default);
    }
}
