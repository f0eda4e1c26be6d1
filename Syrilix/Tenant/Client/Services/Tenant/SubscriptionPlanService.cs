using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.SubscriptionPlan;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.Tenant;

/// <summary>
/// Service for managing SubscriptionPlan in Blazor client
/// </summary>
public class SubscriptionPlanService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), ISubscriptionPlanService
{
    /// <summary>
    /// Base route for get, save and delete. Search and lookup write "subscription-plan/..."
    /// literally, so a rename here must be repeated there. Save sends one POST for both create and
    /// update, and delete yields a bool inside ServiceResponse.
    /// </summary>
    private const string ApiBase = "subscription-plan";

    /// <summary>
    /// Search subscription plans with optional filters and pagination
    /// </summary>
    public async Task<ServiceResponse<PagedResult<SubscriptionPlanItem>>> SearchSubscriptionPlansAsync(SearchSubscriptionPlanRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<SubscriptionPlanItem>>("subscription-plan/search", request, ct);

    /// <summary>
    /// Get subscription plan by ID with relationships
    /// </summary>
    public async Task<ServiceResponse<GetSubscriptionPlanResponse>> GetSubscriptionPlanAsync(Guid id, CancellationToken ct = default)
        => await GetAsync<GetSubscriptionPlanResponse>($"{ApiBase}/{id}", ct);

    /// <summary>
    /// Create or update a single subscription plan
    /// </summary>
    public async Task<ServiceResponse<Guid>> SaveSubscriptionPlanAsync(SaveSubscriptionPlanRequest request, CancellationToken ct = default)
        => await PostAsync<Guid>(ApiBase, request, ct);

    /// <summary>
    /// Delete a subscription plan
    /// </summary>
    public async Task<ServiceResponse<bool>> DeleteSubscriptionPlanAsync(Guid id, CancellationToken ct = default)
        => await DeleteAsync<bool>($"{ApiBase}/{id}", ct);

    /// <summary>
    /// Get subscription plan lookup with filtering and pagination support
    /// </summary>
    public async Task<ServiceResponse<IReadOnlyList<Shared.Models.LookupItemDTO>>> GetSubscriptionPlanLookupAsync(Shared.Models.LookupRequest request, CancellationToken ct = default)
        => await PostAsync<IReadOnlyList<Shared.Models.LookupItemDTO>>("subscription-plan/lookup", request, ct);
}
