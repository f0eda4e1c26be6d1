/*
 * Request that carries only the id of the tenant to fetch.
 */
namespace Syrilix.Tenant.Models.Tenant;

public class GetTenantRequest
{
    public Guid TenantId { get; set; }
}
