/*
 * Client for physical inventory counts on the physicalinventories routes: search, load, create,
 * update by id, complete, and read a warehouse's stock. Loading returns a SaveInventoryRequest,
 * the same type that create and update send. A loaded count can therefore be edited and sent back
 * through UpdateAsync with its id.
 */
using Syrilix.ERP.Models.Admin.PhysicalInventory;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{

public class PhysicalInventoryService : BaseApiService, IPhysicalInventoryService
{
    public PhysicalInventoryService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<InventorySummaryDto>>> SearchPhysicalInventoriesAsync(SearchInventoryRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<InventorySummaryDto>>($"physicalinventories/search", request, ct);
    }

    public async Task<ServiceResponse<SaveInventoryRequest>> GetByIdAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<SaveInventoryRequest>($"physicalinventories/{id}", ct);
    }

    public async Task<ServiceResponse<SaveInventoryResponse>> CreateAsync(SaveInventoryRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveInventoryResponse>("physicalinventories", request, ct);
    }

    public async Task<ServiceResponse<SaveInventoryResponse>> UpdateAsync(Guid id, SaveInventoryRequest request, CancellationToken ct = default)
    {
        return await PutAsync<SaveInventoryResponse>($"physicalinventories/{id}", request, ct);
    }

    /// <summary>
    /// Completion posts an empty object as the body rather than null, and its result data is typed
    /// only as object.
    /// </summary>
    public async Task<ServiceResponse<object>> CompleteAsync(Guid id, CancellationToken ct = default)
    {
        return await PostAsync<object>($"physicalinventories/{id}/complete", new { }, ct);
    }

    /// <summary>
    /// Stock also comes back as an untyped object, so callers must know its shape from the server's
    /// reply.
    /// </summary>
    public async Task<ServiceResponse<object>> GetWarehouseStockAsync(Guid warehouseId, CancellationToken ct = default)
    {
        return await GetAsync<object>($"physicalinventories/warehouse/{warehouseId}/stock", ct);
    }
}
}
