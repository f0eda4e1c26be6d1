/*
 * Models for a tenant's registered hardware devices: a save request with its id response, a paged
 * search filter keyed by tenant, and the list item that is returned.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Tenant;

public class SaveTenantDeviceRequest
{
    public Guid? Id { get; set; }
    public Guid TenantId { get; set; }

    public string HardwareId { get; set; } = string.Empty;

    public string? Name { get; set; }

    /// <summary>
    /// Defaults to true, so a request that never sets this flag asks for an inactive device.
    /// </summary>
    public bool Inactive { get; set; } = true;
}

public class SaveTenantDeviceResponse
{
    public Guid EntityId { get; set; }
}

public class SearchTenantDeviceRequest : PagedRequest
{
    public Guid TenantId { get; set; }

    public string? HardwareId { get; set; }

    public string? Name { get; set; }

    public bool? Active { get; set; }
}

public class TenantDeviceItem
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string HardwareId { get; set; } = string.Empty;
    public string? Name { get; set; }
    public bool Inactive { get; set; }
    public DateTime AuthorizedAt { get; set; }
}
