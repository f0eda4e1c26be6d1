/*
 * Paged query, built on PagedRequest, for one tenant's devices.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Security.Tenants;

public class GetTenantDeviceRequest : PagedRequest
{
    public Guid TenantId { get; set; }
}
