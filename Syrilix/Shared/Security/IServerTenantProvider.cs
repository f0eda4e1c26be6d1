/*
 * Extends the client tenant provider with schema names and an async per-tenant setup step for
 * background jobs.
 */
using Syrilix.Shared.Entities;

namespace Syrilix.Shared.Security;

public interface IServerTenantProvider : IClientTenantProvider
{
    string GetSchemaName();
    string GetAdminSchemaName();
    Task<bool> InitializeForJobAsync(Guid tenantId, string userName, CancellationToken ct = default);
}
