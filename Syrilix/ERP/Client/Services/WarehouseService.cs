/*
 * Client for the warehouse endpoints. Each method hands a route under "warehouses" to an inherited
 * BaseApiService helper and returns that helper's ServiceResponse as it is. Search and lookup send
 * a request object through QueryAsync, reads use GetAsync, create and geocode use PostAsync,
 * update uses PutAsync, and delete uses DeleteAsync. The HttpClient and auth state service go
 * straight to the base class.
 */
using Syrilix.ERP.Models.Admin.Warehouse;
using Syrilix.Shared.Models;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

public class WarehouseService : BaseApiService, IWarehouseService
{
    public WarehouseService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<Shared.Models.PagedResult<WarehouseItem>>> SearchWarehousesAsync(SearchWarehouseRequest request, CancellationToken ct = default)
    {
        // Paging and filters travel in the request object; the route itself is fixed.
        return await QueryAsync<Shared.Models.PagedResult<WarehouseItem>>("warehouses/search", request, ct);
    }

    /// <summary>
    /// Takes no parameters, so the route alone selects the data.
    /// </summary>
    public async Task<ServiceResponse<WarehouseQuotaResponse>> GetWarehouseQuotaAsync(CancellationToken ct = default)
    {
        return await GetAsync<WarehouseQuotaResponse>("warehouses/quota", ct);
    }

    public async Task<ServiceResponse<System.Collections.Generic.IReadOnlyList<Shared.Models.LookupItemDTO>>> GetWarehouseLookupAsync(Shared.Models.LookupRequest rq, CancellationToken ct = default)
    {
        return await QueryAsync<System.Collections.Generic.IReadOnlyList<Shared.Models.LookupItemDTO>>("warehouses/lookup", rq, ct);
    }

    public async Task<ServiceResponse<GetWarehouseResponse>> GetWarehouseAsync(Guid id, CancellationToken ct = default)
    {
        // The Guid is formatted with its default hyphenated form, e.g.
        // "warehouses/3f2504e0-4f89-11d3-9a0c-0305e82c3301".
        return await GetAsync<GetWarehouseResponse>($"warehouses/{id}", ct);
    }

    public async Task<ServiceResponse<SaveWarehouseResponse>> CreateAsync(SaveWarehouseRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveWarehouseResponse>("warehouses", request, ct);
    }

    public async Task<ServiceResponse<SaveWarehouseResponse>> UpdateAsync(Guid id, SaveWarehouseRequest request, CancellationToken ct = default)
    {
        // Same SaveWarehouseRequest type as CreateAsync. Here the id goes in the path and the HTTP
        // verb is PUT.
        return await PutAsync<SaveWarehouseResponse>($"warehouses/{id}", request, ct);
    }

    public async Task<ServiceResponse<object>> DeleteAsync(Guid id, int rowVersion = 0, CancellationToken ct = default)
    {
        // rowVersion is appended as a query parameter, so id X with rowVersion 5 gives
        // "warehouses/X?rowVersion=5". Omitting it sends 0.
        return await DeleteAsync<object>($"warehouses/{id}?rowVersion={rowVersion}", ct);
    }

    public async Task<ServiceResponse<GeocodeAddressResponse>> GeocodeAddressAsync(GeocodeAddressRequest request, CancellationToken ct = default)
    {
        // Geocoding is a POST with the address data in the body, not a GET with query parameters.
        return await PostAsync<GeocodeAddressResponse>("warehouses/geocode", request, ct);
    }
}
