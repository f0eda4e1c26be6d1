namespace Syrilix.Shared.Tenancy;

/// <summary>
/// Tenant that a store domain or subdomain belongs to.
/// </summary>
public class TenantStoreDomainResolution
{
    public Guid TenantId { get; set; }
    public string Domain { get; set; } = string.Empty;
}
