/*
 * Declares reading and saving the stock configuration of one warehouse. Both calls take the
 * warehouse id separately from any request body.
 */
using Syrilix.ERP.Models.Admin.WarehouseStock;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

public interface IWarehouseStockService
{
    Task<ServiceResponse<GetWarehouseStockResponse>> GetConfigAsync(Guid warehouseId, CancellationToken ct = default);
    Task<ServiceResponse<SaveWarehouseStockResponse>> SaveConfigAsync(Guid warehouseId, SaveWarehouseStockRequest request, CancellationToken ct = default);
}
