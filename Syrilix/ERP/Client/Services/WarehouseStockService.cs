/*
 * Reads and saves one warehouse's configuration through a single route,
 * "warehousestocks/warehouse/{warehouseId}". GET loads it and PUT saves it, both through inherited
 * BaseApiService helpers.
 */
using Syrilix.ERP.Models.Admin.WarehouseStock;
using Syrilix.Shared.Models;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

public class WarehouseStockService : BaseApiService, IWarehouseStockService
{
    public WarehouseStockService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<GetWarehouseStockResponse>> GetConfigAsync(Guid warehouseId, CancellationToken ct = default)
    {
        return await GetAsync<GetWarehouseStockResponse>($"warehousestocks/warehouse/{warehouseId}", ct);
    }

    public async Task<ServiceResponse<SaveWarehouseStockResponse>> SaveConfigAsync(Guid warehouseId, SaveWarehouseStockRequest request, CancellationToken ct = default)
    {
        // Shares its route with GetConfigAsync; the warehouse is chosen by the id in the path.
        return await PutAsync<SaveWarehouseStockResponse>($"warehousestocks/warehouse/{warehouseId}", request, ct);
    }
}
