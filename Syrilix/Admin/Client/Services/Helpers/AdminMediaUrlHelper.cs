namespace Syrilix.Admin.Client.Services.Helpers;

/// <summary>
/// Turns the media paths the Admin API stores (avatars, logos, storage previews) into URLs the UI can show.
/// </summary>
public static class AdminMediaUrlHelper
{
    /// <summary>
    /// Returns an absolute http(s) URL as it is; a relative one goes under the base address, with the tenant id for storage previews.
    /// </summary>
    public static string? ResolvePreviewUrl(string? url, Uri? baseAddress, Guid? tenantId = null)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return null;
        }

        // Only http and https count as absolute. Other schemes, such as a file URI, fall through
        // to the relative branch.
        if (Uri.TryCreate(url, UriKind.Absolute, out var absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
        {
            return url;
        }

        var relative = url.TrimStart('/');
        // tenantId is added only to storage preview paths that lack one. For example,
        // "/api/storage/preview/<id>?w=1" becomes
        // "api/storage/preview/<id>?w=1&tenantId=<tenant>".
        if (tenantId is not null && tenantId != Guid.Empty && relative.Contains("storage/preview/", StringComparison.OrdinalIgnoreCase) && !relative.Contains("tenantId=", StringComparison.OrdinalIgnoreCase))
        {
            relative += (relative.Contains('?') ? "&" : "?") + $"tenantId={tenantId}";
        }

        var baseUrl = baseAddress?.ToString().TrimEnd('/') ?? string.Empty;
        // With no base address, the result is root-relative, as in AdminStorageClient.
        return string.IsNullOrEmpty(baseUrl) ? "/" + relative : baseUrl + "/" + relative;
    }
}
