using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.AppModule;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.Tenant;

/// <summary>
/// Service for managing AppModule in Blazor client
/// </summary>
public class AppModuleService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IAppModuleService
{
    /// <summary>
    /// Base route for get, save and delete. Search and lookup spell out "app-module/..." literally,
    /// so renaming this constant leaves them on the old route. Save uses one POST for both create
    /// and update, and delete returns a bool wrapped in ServiceResponse.
    /// </summary>
    private const string ApiBase = "app-module";

    /// <summary>
    /// Search app modules with optional filters and pagination
    /// </summary>
    public async Task<ServiceResponse<PagedResult<AppModuleItem>>> SearchAppModulesAsync(SearchAppModuleRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<AppModuleItem>>("app-module/search", request, ct);

    /// <summary>
    /// Get app module by ID with relationships
    /// </summary>
    public async Task<ServiceResponse<GetAppModuleResponse>> GetAppModuleAsync(Guid id, CancellationToken ct = default)
        => await GetAsync<GetAppModuleResponse>($"{ApiBase}/{id}", ct);

    /// <summary>
    /// Create or update a single app module
    /// </summary>
    public async Task<ServiceResponse<Guid>> SaveAppModuleAsync(SaveAppModuleRequest request, CancellationToken ct = default)
        => await PostAsync<Guid>(ApiBase, request, ct);

    /// <summary>
    /// Delete an app module
    /// </summary>
    public async Task<ServiceResponse<bool>> DeleteAppModuleAsync(Guid id, CancellationToken ct = default)
        => await DeleteAsync<bool>($"{ApiBase}/{id}", ct);

    /// <summary>
    /// Get app module lookup with filtering and pagination support
    /// </summary>
    public async Task<ServiceResponse<IReadOnlyList<Shared.Models.LookupItemDTO>>> GetAppModuleLookupAsync(Shared.Models.LookupRequest request, CancellationToken ct = default)
        => await PostAsync<IReadOnlyList<Shared.Models.LookupItemDTO>>("app-module/lookup", request, ct);
}
