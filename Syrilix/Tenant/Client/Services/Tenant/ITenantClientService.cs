using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Security.Tenants;
using Syrilix.Tenant.Models.Tenancy;
using Syrilix.Tenant.Models.Tenant;

namespace Syrilix.Tenant.Client.Services.Tenant;

/// <summary>
/// Defines the contract for managing and querying tenant entities.
/// </summary>
public interface ITenantClientService
{
    /// <summary>
    /// Retrieves a lookup set of tenant key-value pairs formatted for UI dropdown and
    /// auto-complete components.
    /// </summary>
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetTenantLookupAsync(LookupRequest rq, string? status = null, bool excludeCommunityOnly = false, CancellationToken ct = default);

    /// <summary>
    /// Searches and retrieves a paginated list of tenants based on filter criteria.
    /// </summary>
    Task<ServiceResponse<PagedResult<TenantItem>>> SearchTenantsAsync(SearchTenantRequest request, CancellationToken ct = default);

    /// <summary>
    /// Retrieves a specific tenant's full profile by their unique ID.
    /// </summary>
    Task<ServiceResponse<GetTenantResponse>> GetTenantAsync(Guid id, CancellationToken ct = default);

    /// <summary>
    /// Creates a new tenant or updates an existing one.
    /// </summary>
    Task<ServiceResponse<SaveTenantResponse>> SaveTenantAsync(SaveTenantRequest request, CancellationToken ct = default);

    /// <summary>
    /// Deletes a tenant.
    /// </summary>
    Task<ServiceResponse<bool>> DeleteTenantAsync(Guid id, CancellationToken ct = default);

    /// <summary>
    /// Repairs the provisioning of a tenant and returns a report of the outcome.
    /// </summary>
    Task<ServiceResponse<ProvisioningRepairReport>> RepairProvisioningAsync(Guid tenantId, CancellationToken ct = default);

    /// <summary>
    /// Consolidates existing Community-only tenants into a designated target tenant.
    /// </summary>
    Task<ServiceResponse<ConsolidateCommunityTenantResponse>> ConsolidateCommunityTenantAsync(ConsolidateCommunityTenantRequest request, CancellationToken ct = default);

    /// <summary>
    /// Retrieves devices linked to a specified tenant.
    /// </summary>
    Task<ServiceResponse<PagedResult<TenantDeviceItem>>> GetTenantDevicesAsync(GetTenantDeviceRequest request, CancellationToken ct = default);

    /// <summary>
    /// Creates or updates a device linked to a tenant.
    /// </summary>
    Task<ServiceResponse<SaveTenantDeviceResponse>> SaveDeviceAsync(SaveTenantDeviceRequest request, CancellationToken ct = default);

    /// <summary>
    /// Deletes a device.
    /// </summary>
    Task<ServiceResponse<bool>> DeleteDeviceAsync(Guid id, CancellationToken ct = default);
}
