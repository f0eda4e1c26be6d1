/*
 * Reports the outcome of one tenant's provisioning repair: created and skipped schema names, added
 * foreign keys, and collected errors.
 */
namespace Syrilix.Tenant.Models.Tenancy;

public class ProvisioningRepairReport
{
    public Guid TenantId { get; init; }
    public List<string> SchemasCreated { get; init; } = new();
    public List<string> SchemasSkipped { get; init; } = new();
    public int ForeignKeysAdded { get; init; }
    public List<string> Errors { get; init; } = new();
}
