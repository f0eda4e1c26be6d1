/*
 * Exposes the current tenant as a ResolveTenantResponse or a nullable Guid, neither wrapped in
 * ServiceResponse.
 */
using Syrilix.Tenant.Models.Tenant;

namespace Syrilix.Tenant.Client.Services.Tenant;

public interface ITenantStateService
{
    Task<ResolveTenantResponse> GetCurrentTenantAsync(CancellationToken ct = default);

    Task<Guid?> GetCurrentTenantIdAsync(CancellationToken ct = default);
}
