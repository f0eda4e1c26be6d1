/*
 * State administration client over admin/states, with the same shape as the city client. Search
 * and lookup post their request bodies, fetch and delete put the id in the route, and save posts
 * the admin SaveStateRequest through an alias.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Admin.State;
using SaveStateRequest = Syrilix.Admin.Models.States.SaveStateRequest;
using System.Net.Http;

namespace Syrilix.Tenant.Client.Services.Geography;

public class ProvinceService : BaseApiService, IProvinceService
{
    private const string ApiBase = "admin/states";

    public ProvinceService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    /// <summary>
    /// Search, get, save and delete are called without a CancellationToken; only the lookup method
    /// accepts and forwards one.
    /// </summary>
    public async Task<ServiceResponse<PagedResult<StateItem>>> SearchStatesAsync(SearchStateRequest request)
    {
        return await PostAsync<PagedResult<StateItem>>("admin/states/search", request);
    }

    public async Task<ServiceResponse<GetStateResponse>> GetStateAsync(Guid id)
    {
        return await GetAsync<GetStateResponse>($"{ApiBase}/{id}");
    }

    public async Task<ServiceResponse<Guid>> SaveStateAsync(SaveStateRequest request)
    {
        return await PostAsync<Guid>(ApiBase, request);
    }

    public async Task<ServiceResponse<bool>> DeleteStateAsync(Guid id)
    {
        return await DeleteAsync<bool>($"{ApiBase}/{id}");
    }

    public async Task<ServiceResponse<IReadOnlyList<Syrilix.Shared.Models.LookupItemDTO>>> GetStateLookupAsync(Syrilix.Shared.Models.LookupRequest request, CancellationToken ct = default)
    {
        // Posts the lookup request to the lookup route and returns read-only lookup items.
        return await PostAsync<IReadOnlyList<Syrilix.Shared.Models.LookupItemDTO>>(
            "admin/states/lookup",
            request,
            ct);
    }
}
