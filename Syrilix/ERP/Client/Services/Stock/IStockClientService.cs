namespace Syrilix.ERP.Client.Services.Stock;

using Shared.Models;
using Syrilix.ERP.Models.Stock;

/// <summary>
/// Client-side interface for the Stock domain service.
/// </summary>
public interface IStockClientService
{
    /// <summary>
    /// Adjustment returns only a success flag, and movement history is read through the paged
    /// search.
    /// </summary>
    Task<ServiceResponse<bool>> AdjustStockAsync(AdjustStockRequest request, CancellationToken ct = default);
    Task<ServiceResponse<PagedResult<SearchStockMovementResponse>>> SearchStockMovementsAsync(SearchStockMovementRequest request, CancellationToken ct = default);
}
