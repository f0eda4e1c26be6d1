/*
 * Defines client calls for plan contracts: reading and saving the contract for a plan, recording
 * an acceptance, and listing a tenant's acceptances, per-app contract status and a tenant-wide
 * contracts matrix. Save and accept each return a Guid.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Contract;

namespace Syrilix.Tenant.Client.Services.Contract;

public interface IContractClientService
{
    Task<ServiceResponse<GetPlanContractResponse>> GetContractForPlanAsync(Guid planId, CancellationToken ct = default);
    Task<ServiceResponse<Guid>> SaveContractForPlanAsync(SavePlanContractRequest request, CancellationToken ct = default);
    Task<ServiceResponse<Guid>> AcceptContractAsync(AcceptContractRequest request, CancellationToken ct = default);
    Task<ServiceResponse<List<TermsAcceptanceItemDto>>> GetTenantContractAcceptancesAsync(Guid tenantId, CancellationToken ct = default);
    /// <summary>
    /// Unlike the other tenant queries here, the tenant id is optional and the app is chosen by
    /// code.
    /// </summary>
    Task<ServiceResponse<GetTenantAppContractStatusResponse>> GetAppContractStatusAsync(string appCode, Guid? tenantId = null, CancellationToken ct = default);
    Task<ServiceResponse<GetTenantContractsMatrixResponse>> GetTenantContractsMatrixAsync(Guid tenantId, CancellationToken ct = default);
}
