/*
 * Exposes the server's contract endpoints as typed async calls, each building a route under the
 * contracts prefix and delegating the HTTP exchange to the BaseApiService helpers. Plan contracts
 * are read by a plan id in the route and saved with the plan carried in a POST body. Tenant
 * history and the contracts matrix take the tenant id as a route segment. The per-app status call
 * takes the tenant id only as an optional query value.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Contract;
using System.Net.Http;

namespace Syrilix.Tenant.Client.Services.Contract;

public class ContractClientService : BaseApiService, IContractClientService
{
    private const string ApiBase = "contracts";

    public ContractClientService(HttpClient httpClient, Security.IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<GetPlanContractResponse>> GetContractForPlanAsync(Guid planId, CancellationToken ct = default)
    {
        return await GetAsync<GetPlanContractResponse>($"{ApiBase}/plan/{planId}", ct);
    }

    public async Task<ServiceResponse<Guid>> SaveContractForPlanAsync(SavePlanContractRequest request, CancellationToken ct = default)
    {
        // The plan route is used here without an id, so the plan must be identified inside the
        // request body.
        return await PostAsync<Guid>($"{ApiBase}/plan", request, ct);
    }

    public async Task<ServiceResponse<Guid>> AcceptContractAsync(AcceptContractRequest request, CancellationToken ct = default)
    {
        return await PostAsync<Guid>($"{ApiBase}/accept", request, ct);
    }

    public async Task<ServiceResponse<List<TermsAcceptanceItemDto>>> GetTenantContractAcceptancesAsync(Guid tenantId, CancellationToken ct = default)
    {
        return await GetAsync<List<TermsAcceptanceItemDto>>($"{ApiBase}/tenant/{tenantId}/history", ct);
    }

    public async Task<ServiceResponse<GetTenantAppContractStatusResponse>> GetAppContractStatusAsync(string appCode, Guid? tenantId = null, CancellationToken ct = default)
    {
        // Yields an empty string for a null or Guid.Empty tenant id, so the route ends at the app
        // code; otherwise it appends ?tenantId={guid}, matching the billing status call.
        var query = tenantId.HasValue && tenantId.Value != Guid.Empty 
            ? $"?tenantId={tenantId.Value}" 
            : string.Empty;
        return await GetAsync<GetTenantAppContractStatusResponse>($"{ApiBase}/status/{appCode}{query}", ct);
    }

    public async Task<ServiceResponse<GetTenantContractsMatrixResponse>> GetTenantContractsMatrixAsync(Guid tenantId, CancellationToken ct = default)
    {
        return await GetAsync<GetTenantContractsMatrixResponse>($"{ApiBase}/tenant/{tenantId}/matrix", ct);
    }
}
