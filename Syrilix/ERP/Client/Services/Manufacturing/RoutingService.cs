/*
 * Client-side wrapper for the routing API that maps search, read, create, update and delete onto
 * routes under routing. Each call passes through the inherited BaseApiService helpers and their
 * ServiceResponse is returned as is.
 */
using Syrilix.ERP.Models.Manufacturing.Routing;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Manufacturing;

public class RoutingService : BaseApiService, IRoutingService
{
    public RoutingService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<RoutingItem>>> SearchRoutingsAsync(SearchRoutingRequest request, CancellationToken ct = default)
    {
        // Search uses the inherited QueryAsync with the request object, while create and update
        // send theirs through PostAsync and PutAsync.
        return await QueryAsync<PagedResult<RoutingItem>>("routing/search", request, ct);
    }

    public async Task<ServiceResponse<GetRoutingResponse>> GetRoutingAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetRoutingResponse>($"routing/{id}", ct);
    }

    public async Task<ServiceResponse<SaveRoutingResponse>> CreateAsync(SaveRoutingRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveRoutingResponse>("routing", request, ct);
    }

    public async Task<ServiceResponse<SaveRoutingResponse>> UpdateAsync(Guid id, SaveRoutingRequest request, CancellationToken ct = default)
    {
        return await PutAsync<SaveRoutingResponse>($"routing/{id}", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default)
    {
        // The <bool> type argument selects the inherited generic DeleteAsync, so this method does
        // not call itself.
        return await DeleteAsync<bool>($"routing/{id}", ct);
    }
}
