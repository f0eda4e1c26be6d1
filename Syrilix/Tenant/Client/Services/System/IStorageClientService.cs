/*
 * Client contract for cloud file storage: listing files with an optional search filter, uploading,
 * downloading and deleting them, and listing buckets, all wrapped in ServiceResponse.
 */
using Syrilix.Shared.Models;
using Syrilix.Cloud.Contracts;
using Syrilix.Tenant.Models.Admin.System;

namespace Syrilix.Tenant.Client.Services.System;

public interface IStorageClientService
{
    Task<ServiceResponse<List<CloudFile>>> ListFilesAsync(string? search = null, CancellationToken ct = default);
    /// <summary>
    /// The upload result is a nullable string, so callers must allow for null data in the response.
    /// </summary>
    Task<ServiceResponse<string?>> UploadFileAsync(Stream fileStream, string fileName, string contentType, CancellationToken ct = default);
    Task<ServiceResponse<Stream?>> DownloadFileAsync(string fileId, string fileName, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteFileAsync(string fileId, CancellationToken ct = default);
    Task<ServiceResponse<List<string>>> GetBucketsAsync(CancellationToken ct = default);
}
