/*
 * Minimal tenant lookup result holding the id, the name and the CloudSync flag.
 */
namespace Syrilix.Tenant.Models.Tenant;

public class ResolveTenantResponse
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool CloudSync { get; set; }
}
