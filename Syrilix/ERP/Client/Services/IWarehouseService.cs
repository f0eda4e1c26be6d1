/*
 * Declares the client contract for warehouses: paged search, a quota query, a lookup list, fetch,
 * create, update, delete and address geocoding. Each call returns a ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.Warehouse;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

public interface IWarehouseService
{
    Task<ServiceResponse<PagedResult<WarehouseItem>>> SearchWarehousesAsync(SearchWarehouseRequest request, CancellationToken ct = default);
    /// <summary>
    /// Takes no argument except the cancellation token.
    /// </summary>
    Task<ServiceResponse<WarehouseQuotaResponse>> GetWarehouseQuotaAsync(CancellationToken ct = default);
    /// <summary>
    /// Uses the shared LookupRequest and LookupItemDTO types and returns a read-only list.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<Shared.Models.LookupItemDTO>>> GetWarehouseLookupAsync(Shared.Models.LookupRequest rq, CancellationToken ct = default);
    Task<ServiceResponse<GetWarehouseResponse>> GetWarehouseAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveWarehouseResponse>> CreateAsync(SaveWarehouseRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveWarehouseResponse>> UpdateAsync(Guid id, SaveWarehouseRequest request, CancellationToken ct = default);
    /// <summary>
    /// rowVersion defaults to 0 when the caller does not supply one.
    /// </summary>
    Task<ServiceResponse<object>> DeleteAsync(Guid id, int rowVersion = 0, CancellationToken ct = default);
    Task<ServiceResponse<GeocodeAddressResponse>> GeocodeAddressAsync(GeocodeAddressRequest request, CancellationToken ct = default);
}
