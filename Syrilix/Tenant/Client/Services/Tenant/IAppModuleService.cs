/*
 * Client contract for app modules: paged search, fetch by id, save returning a Guid, delete, and a
 * read-only lookup list driven by a LookupRequest.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.AppModule;

namespace Syrilix.Tenant.Client.Services.Tenant;

public interface IAppModuleService
{
    Task<ServiceResponse<PagedResult<AppModuleItem>>> SearchAppModulesAsync(SearchAppModuleRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetAppModuleResponse>> GetAppModuleAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// Save returns only a Guid, so getting the full record after saving takes a separate
    /// GetAppModuleAsync call.
    /// </summary>
    Task<ServiceResponse<Guid>> SaveAppModuleAsync(SaveAppModuleRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteAppModuleAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetAppModuleLookupAsync(LookupRequest request, CancellationToken ct = default);
}
