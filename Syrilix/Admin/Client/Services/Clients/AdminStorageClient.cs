/*
 * Builds and fetches file previews from the admin storage endpoint, adding a tenant query only
 * when a non-empty tenant id is given. BuildPreviewUrl just composes a string from the client's
 * base address, while GetPreviewAsync downloads the bytes and the media type.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Admin.Client.Services.Clients;

public sealed class AdminStorageClient(HttpClient httpClient) : IAdminStorageClient
{
    public string BuildPreviewUrl(Guid fileStorageId, Guid? tenantId = null)
    {
        // A trailing slash is trimmed so that joining with "/" below never yields a double slash.
        // With no base address the string is empty and a root-relative path is returned.
        var baseUrl = httpClient.BaseAddress?.ToString().TrimEnd('/') ?? string.Empty;
        var relative = tenantId is not null && tenantId != Guid.Empty
            ? $"api/storage/preview/{fileStorageId}?tenantId={tenantId}"
            : $"api/storage/preview/{fileStorageId}";

        if (string.IsNullOrEmpty(baseUrl))
        {
            return "/" + relative;
        }

        return baseUrl + "/" + relative;
    }

    public async Task<(byte[] content, string mimeType)?> GetPreviewAsync(Guid fileStorageId, Guid? tenantId = null, CancellationToken ct = default)
    {
        var relative = tenantId is not null && tenantId != Guid.Empty
            ? $"api/storage/preview/{fileStorageId}?tenantId={tenantId}"
            : $"api/storage/preview/{fileStorageId}";

        using var res = await httpClient.GetAsync(relative, ct);
        if (!res.IsSuccessStatusCode)
        {
            return null;
        }

        var bytes = await res.Content.ReadAsByteArrayAsync(ct);
        // Falls back to application/octet-stream when the response declares no content type.
        var ct0 = res.Content.Headers.ContentType?.MediaType ?? "application/octet-stream";
        return (bytes, ct0);
    }
}
