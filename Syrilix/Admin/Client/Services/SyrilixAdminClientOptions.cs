namespace Syrilix.Admin.Client.Services;

/// <summary>
/// Settings of the typed Admin API clients.
/// </summary>
public class SyrilixAdminClientOptions
{
    /// <summary>Base address of the Admin API (ApiSettings:AdminApiUrl).</summary>
    public string? BaseUrl { get; set; }

    /// <summary>Bearer token sent when a call passes none.</summary>
    public string? AuthToken { get; set; }

    /// <summary>Hardware id put in auth requests that carry none.</summary>
    public string? HardwareId { get; set; }

    /// <summary>Tenant slug used at login when the request names no tenant.</summary>
    public string? DefaultTenantSlug { get; set; }
}
