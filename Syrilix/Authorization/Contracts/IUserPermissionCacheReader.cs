/*
 * Declares an async read of one user's PermissionFlags within a tenant, limited to the given
 * active app modules.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.Authorization.Contracts;
public interface IUserPermissionCacheReader
{
    Task<Dictionary<string, PermissionFlags>> GetUserPermissionsAsync(
        Guid tenantId,
        Guid userId,
        ISet<string> activeAppModules,
        CancellationToken ct = default);
}
