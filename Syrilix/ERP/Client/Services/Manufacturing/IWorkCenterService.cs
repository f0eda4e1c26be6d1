/*
 * Declares client calls for work centers: paged search, fetch by id, create, update and delete,
 * each returning its payload inside a ServiceResponse.
 */
namespace Syrilix.ERP.Client.Services.Manufacturing;

using Shared.Models;
using Syrilix.ERP.Models.Manufacturing.WorkCenter;

/// <summary>
/// Interface defining the contract for managing Work Centers on the client side.
/// </summary>
public interface IWorkCenterService
{
    Task<ServiceResponse<PagedResult<WorkCenterItem>>> SearchWorkCentersAsync(SearchWorkCenterRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetWorkCenterResponse>> GetWorkCenterAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveWorkCenterResponse>> CreateAsync(SaveWorkCenterRequest request, CancellationToken ct = default);
    /// <summary>
    /// Create and update share SaveWorkCenterRequest and SaveWorkCenterResponse, and update
    /// receives the target id separately from the request.
    /// </summary>
    Task<ServiceResponse<SaveWorkCenterResponse>> UpdateAsync(Guid id, SaveWorkCenterRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default);
}
