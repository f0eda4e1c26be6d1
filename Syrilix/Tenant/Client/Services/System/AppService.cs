/*
 * Client for the app endpoints. Each method forwards to the inherited GetAsync, PostAsync or
 * DeleteAsync helper with a route built on "app", passes the cancellation token along, and returns
 * the helper's ServiceResponse unchanged.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.App;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.System;

public class AppService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IAppService
{
    private const string ApiBase = "app";

    /// <summary>
    /// The literal "app/search" is the same as ApiBase followed by "/search".
    /// </summary>
    public async Task<ServiceResponse<PagedResult<AppItem>>> SearchAsync(SearchAppRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<AppItem>>("app/search", request, ct);

    public async Task<ServiceResponse<IReadOnlyList<AppItem>>> GetAppsAsync(CancellationToken ct = default)
    {
        return await GetAsync<IReadOnlyList<AppItem>>(ApiBase, ct);
    }

    public async Task<ServiceResponse<IReadOnlyList<Shared.Models.LookupItemDTO>>> GetAppLookupAsync(Shared.Models.LookupRequest request, CancellationToken ct = default)
    {
        return await PostAsync<IReadOnlyList<Shared.Models.LookupItemDTO>>("app/lookup", request, ct);
    }

    public async Task<ServiceResponse<AppItem>> GetAppByIdAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<AppItem>($"{ApiBase}/{id}", ct);
    }

    /// <summary>
    /// Create and update both post to the bare "app" route, and the result is the saved app's Guid.
    /// </summary>
    public async Task<ServiceResponse<Guid>> SaveAppAsync(SaveAppRequest request, CancellationToken ct = default)
    {
        return await PostAsync<Guid>(ApiBase, request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default)
    {
        // The explicit bool type argument makes this call bind to the inherited generic helper,
        // not to this non-generic method of the same name.
        return await DeleteAsync<bool>($"{ApiBase}/{id}", ct);
    }
}
