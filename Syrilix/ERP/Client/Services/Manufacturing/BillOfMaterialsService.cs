/*
 * Client-side wrapper for the bill-of-materials API. Each method builds a route under
 * billofmaterials and hands it, with any request body, to an inherited BaseApiService helper. It
 * returns that helper's ServiceResponse unchanged, and no state is kept between calls.
 */
using System.Globalization;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Manufacturing;

public class BillOfMaterialsService : BaseApiService, IBillOfMaterialsService
{
    public BillOfMaterialsService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<BomListItem>>> SearchBomsAsync(SearchBomRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<BomListItem>>("billofmaterials/search", request, ct);
    }

    public async Task<ServiceResponse<GetBomResponse>> GetBomAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetBomResponse>($"billofmaterials/{id}", ct);
    }

    public async Task<ServiceResponse<SaveBomResponse>> CreateAsync(SaveBomRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveBomResponse>("billofmaterials", request, ct);
    }

    public async Task<ServiceResponse<SaveBomResponse>> UpdateAsync(Guid id, SaveBomRequest request, CancellationToken ct = default)
    {
        return await PutAsync<SaveBomResponse>($"billofmaterials/{id}", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default)
    {
        // The explicit <bool> type argument binds this call to the inherited generic DeleteAsync
        // rather than to this method, so it does not recurse.
        return await DeleteAsync<bool>($"billofmaterials/{id}", ct);
    }

    public async Task<ServiceResponse<BomExplosionResponse>> GetBomExplosionAsync(Guid id, decimal targetQuantity = 1.0m, CancellationToken ct = default)
    {
        // The quantity is formatted with the invariant culture so the query string uses a dot:
        // 2.5m is sent as 2.5 rather than 2,5 under a comma-decimal culture, and the default 1.0m
        // is sent as 1.0.
        return await GetAsync<BomExplosionResponse>($"billofmaterials/{id}/explosion?targetQuantity={targetQuantity.ToString(CultureInfo.InvariantCulture)}", ct);
    }
}
