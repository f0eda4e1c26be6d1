/*
 * Declares a server check that a tenant id exists, plus calls that save and clear that tenant id.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;

namespace Syrilix.ERP.Client.Services;

public interface ITenantSetupService
{
    Task<ServiceResponse<bool>> ValidateTenantExistsAsync(Guid tenantId, CancellationToken ct = default);
    Task SaveTenantIdAsync(Guid tenantId);
    Task ClearTenantIdAsync();
}
