using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Security.Tenants;
using Syrilix.Tenant.Models.Tenancy;
using Syrilix.Tenant.Models.Tenant;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.Tenant;

/// <summary>
/// Service for managing Tenant in Blazor client
/// </summary>
public class TenantClientService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), ITenantClientService
{
    /// <summary>
    /// Base route for get, save, delete, repair, consolidation, device search and device delete.
    /// Search, lookup and device save use literal "tenants/..." paths that must change with it.
    /// </summary>
    private const string ApiBase = "tenants";
    
    /// <summary>
    /// Get Tenant lookup with filtering and pagination support
    /// </summary>
    public async Task<ServiceResponse<IReadOnlyList<Shared.Models.LookupItemDTO>>> GetTenantLookupAsync(Shared.Models.LookupRequest rq, string status = null, bool excludeCommunityOnly = false, CancellationToken ct = default)
    {
        var queryParams = new List<string>();
        // A null or empty status adds no filter. The value is escaped, so spaces or '&' cannot
        // break the query.
        if (!string.IsNullOrEmpty(status))
            queryParams.Add($"status={Uri.EscapeDataString(status)}");
        // Sent only when true; false is expressed by leaving the parameter out.
        if (excludeCommunityOnly)
            queryParams.Add("excludeCommunityOnly=true");

        // Example: status "Active" with excludeCommunityOnly gives
        // "tenants/lookup?status=Active&excludeCommunityOnly=true"; with no filters the path is
        // just "tenants/lookup".
        var url = queryParams.Count > 0
            ? $"tenants/lookup?{string.Join("&", queryParams)}"
            : "tenants/lookup";

        // Filters travel in the query string, while the lookup request itself is the POST body.
        return await PostAsync<IReadOnlyList<Shared.Models.LookupItemDTO>>(url, rq, ct);
    }

    /// <summary>
    /// Search tenants with optional filters and pagination
    /// </summary>
    public async Task<ServiceResponse<PagedResult<TenantItem>>> SearchTenantsAsync(SearchTenantRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<TenantItem>>("tenants/search", request, ct);
    
    /// <summary>
    /// Get Tenant by ID with relationships
    /// </summary>
    public async Task<ServiceResponse<GetTenantResponse>> GetTenantAsync(Guid id, CancellationToken ct = default)
        => await GetAsync<GetTenantResponse>($"{ApiBase}/{id}", ct);
    
    /// <summary>
    /// Create or update a tenant
    /// </summary>
    public async Task<ServiceResponse<SaveTenantResponse>> SaveTenantAsync(SaveTenantRequest request, CancellationToken ct = default)
        => await PostAsync<SaveTenantResponse>(ApiBase, request, ct);

    /// <summary>
    /// Delete a tenant
    /// </summary>
    public async Task<ServiceResponse<bool>> DeleteTenantAsync(Guid id, CancellationToken ct = default)
        => await DeleteAsync<bool>($"{ApiBase}/{id}", ct);

    /// <summary>
    /// Requests a repair of the provisioning of a tenant
    /// </summary>
    public async Task<ServiceResponse<ProvisioningRepairReport>> RepairProvisioningAsync(Guid tenantId, CancellationToken ct = default)
        => await PostAsync<ProvisioningRepairReport>($"{ApiBase}/{tenantId}/provision/repair", new { }, ct);

    /// <summary>
    /// Consolidates a community tenant into another tenant
    /// </summary>
    public async Task<ServiceResponse<ConsolidateCommunityTenantResponse>> ConsolidateCommunityTenantAsync(ConsolidateCommunityTenantRequest request, CancellationToken ct = default)
        => await PostAsync<ConsolidateCommunityTenantResponse>($"{ApiBase}/{request.SourceCommunityTenantId}/consolidate-community", request, ct);

    /// <summary>
    /// Search devices for a tenant
    /// </summary>
    public async Task<ServiceResponse<PagedResult<TenantDeviceItem>>> GetTenantDevicesAsync(GetTenantDeviceRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<TenantDeviceItem>>($"{ApiBase}/{request.TenantId}/devices", request, ct);

    /// <summary>
    /// Save a device (create or update)
    /// </summary>
    public async Task<ServiceResponse<SaveTenantDeviceResponse>> SaveDeviceAsync(SaveTenantDeviceRequest request, CancellationToken ct = default)
        => await PostAsync<SaveTenantDeviceResponse>("tenants/devices", request, ct);

    /// <summary>
    /// Delete a device
    /// </summary>
    public async Task<ServiceResponse<bool>> DeleteDeviceAsync(Guid id, CancellationToken ct = default)
        => await DeleteAsync<bool>($"{ApiBase}/devices/{id}", ct);
    
}
