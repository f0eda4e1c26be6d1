using Syrilix.Tenant.Models.Tenancy;
using Syrilix.Tenant.Models.Tenant;

namespace Syrilix.Shared.Tenancy;

/// <summary>
/// Read-only client for tenant validation (GetTenantValidationQuery + SetUserQuotaExceededCommand via /Internal/tenant-validation/*).
/// Cache MemoryCache TTL=60s key tenant:validation:{tenantId}. Degraded mode: GetValidation lanza TenantValidationUnavailableException after retries.
/// </summary>
public interface ITenantValidationClient
{
    Task<TenantValidationResponse> GetValidationAsync(Guid tenantId, bool forceRefresh = false, CancellationToken ct = default);

    Task<ResolveTenantResponse> ResolveBySlugAsync(string slug, CancellationToken ct = default);

    Task<bool> SetUserQuotaExceededAsync(Guid tenantId, bool exceeded, CancellationToken ct = default);

    Task InvalidateCacheAsync(Guid tenantId, CancellationToken ct = default);
}
