/*
 * Client calls for stock: posting a manual adjustment, which returns a bool result, and searching
 * stock movements page by page through the inherited QueryAsync helper. Each call maps to one
 * route under Stock, and no state is held.
 */
using Syrilix.ERP.Models.Stock;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Stock;

public class StockClientService : BaseApiService, IStockClientService
{
    public StockClientService(HttpClient http, IAuthStateService auth) : base(http, auth) { }

    public async Task<ServiceResponse<bool>> AdjustStockAsync(AdjustStockRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("Stock/adjust", request, ct);
    }

    public async Task<ServiceResponse<PagedResult<SearchStockMovementResponse>>> SearchStockMovementsAsync(SearchStockMovementRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<SearchStockMovementResponse>>("Stock/search-movements", request, ct);
    }
}
