/*
 * Defines client calls for app records: paged search, the full list, lookup items, get by id, save
 * returning the id, and delete.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.App;

namespace Syrilix.Tenant.Client.Services.System;

public interface IAppService
{
    Task<ServiceResponse<PagedResult<AppItem>>> SearchAsync(SearchAppRequest request, CancellationToken ct = default);
    /// <summary>
    /// Unlike SearchAsync, this returns every app as a read-only list with no paging request.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<AppItem>>> GetAppsAsync(CancellationToken ct = default);
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetAppLookupAsync(LookupRequest request, CancellationToken ct = default);
    Task<ServiceResponse<AppItem>> GetAppByIdAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<Guid>> SaveAppAsync(SaveAppRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default);
}
