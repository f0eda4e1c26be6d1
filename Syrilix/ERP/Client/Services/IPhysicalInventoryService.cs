/*
 * Contract for physical inventory counts, from paged search through editing to completion, plus a
 * warehouse stock lookup.
 */
using System;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Admin.PhysicalInventory;

namespace Syrilix.ERP.Client.Services
{
    public interface IPhysicalInventoryService
    {
        Task<ServiceResponse<PagedResult<InventorySummaryDto>>> SearchPhysicalInventoriesAsync(SearchInventoryRequest request, System.Threading.CancellationToken ct = default);
        /// <summary>
        /// Fetching by id returns the SaveInventoryRequest shape, the same object CreateAsync and
        /// UpdateAsync accept, so a loaded count can be edited and sent back.
        /// </summary>
        Task<ServiceResponse<SaveInventoryRequest>> GetByIdAsync(Guid id, System.Threading.CancellationToken ct = default);
        Task<ServiceResponse<SaveInventoryResponse>> CreateAsync(SaveInventoryRequest request, System.Threading.CancellationToken ct = default);
        Task<ServiceResponse<SaveInventoryResponse>> UpdateAsync(Guid id, SaveInventoryRequest request, System.Threading.CancellationToken ct = default);
        /// <summary>
        /// Completion and the stock lookup carry untyped object payloads.
        /// </summary>
        Task<ServiceResponse<object>> CompleteAsync(Guid id, System.Threading.CancellationToken ct = default);
        Task<ServiceResponse<object>> GetWarehouseStockAsync(Guid warehouseId, System.Threading.CancellationToken ct = default);
    }
}
