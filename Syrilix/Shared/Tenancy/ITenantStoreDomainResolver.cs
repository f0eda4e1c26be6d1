namespace Syrilix.Shared.Tenancy;

/// <summary>
/// Resolves a hostname (domain or subdomain) to the tenant registration store.
/// Find-or-create is authoritative on the server; implementations may cache hits with TTL.
/// </summary>
public interface ITenantStoreDomainResolver
{
    /// <summary>
    /// Accepts a full domain or a subdomain. Under find-or-create, one call may register a store.
    /// </summary>
    Task<TenantStoreDomainResolution> ResolveStoreDomainAsync(string domainOrSubdomain, CancellationToken ct = default);
    Task<TenantStoreDomainResolution> GetStoreDomainByTenantIdAsync(Guid tenantId, CancellationToken ct = default);
}
