/*
 * Result of saving a tenant, returning the saved entity's id.
 */
namespace Syrilix.Tenant.Models.Tenant;

public class SaveTenantResponse
{
    public Guid EntityId { get; set; }
}
