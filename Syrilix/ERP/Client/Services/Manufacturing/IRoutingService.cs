/*
 * Declares client calls for routings: paged search, fetch by id, create, update and delete, each
 * returning its payload inside a ServiceResponse.
 */
namespace Syrilix.ERP.Client.Services.Manufacturing;

using Shared.Models;
using Syrilix.ERP.Models.Manufacturing.Routing;

/// <summary>
/// Interface defining the contract for managing production Routings on the client side.
/// </summary>
public interface IRoutingService
{
    Task<ServiceResponse<PagedResult<RoutingItem>>> SearchRoutingsAsync(SearchRoutingRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetRoutingResponse>> GetRoutingAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveRoutingResponse>> CreateAsync(SaveRoutingRequest request, CancellationToken ct = default);
    /// <summary>
    /// Create and update share SaveRoutingRequest and SaveRoutingResponse, and update takes the
    /// target id as a separate argument rather than inside the request.
    /// </summary>
    Task<ServiceResponse<SaveRoutingResponse>> UpdateAsync(Guid id, SaveRoutingRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default);
}
