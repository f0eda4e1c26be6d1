/*
 * Defines client calls for database backups: creating one, downloading a backup directly as bytes
 * or as a stream, listing and downloading stored backups by file name, listing a tenant's schemas,
 * and listing and streaming cloud-stored backups by file id.
 */
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Database;

namespace Syrilix.Tenant.Client.Services.Database;

public interface IBackupClientService
{
    Task<ServiceResponse<BackupResponse>> CreateBackupAsync(BackupRequest request, CancellationToken ct = default);
    Task<ServiceResponse<byte[]>> DownloadDirectBackupBytesAsync(BackupRequest request, CancellationToken ct = default);
    Task<ServiceResponse<Stream>> DownloadDirectBackupStreamAsync(BackupRequest request, CancellationToken ct = default);
    Task<ServiceResponse<List<string>>> GetBackupsAsync(CancellationToken ct = default);
    Task<ServiceResponse<Stream>> DownloadBackupAsync(string filename, CancellationToken ct = default);
    Task<ServiceResponse<List<string>>> GetTenantSchemasAsync(Guid tenantId, CancellationToken ct = default);
    Task<ServiceResponse<List<CloudFile>>> ListCloudBackupsAsync(CancellationToken ct = default);
    /// <summary>
    /// Cloud backups are addressed by fileId; fileName is optional.
    /// </summary>
    Task<ServiceResponse<Stream>> DownloadCloudBackupStreamAsync(string fileId, string? fileName = null, CancellationToken ct = default);
}
