/*
 * Reads and saves the tenant security policy on a single route, security-policy. GET returns the
 * current policy, and POST sends a SaveSecurityPolicyRequest and returns the server's boolean
 * result, both wrapped in a ServiceResponse by BaseApiService.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Security.Authentication;
using System.Net.Http;

namespace Syrilix.Tenant.Client.Services.Security;

public class SecurityPolicyService : BaseApiService, ISecurityPolicyService
{
    private const string ApiBase = "security-policy";

    public SecurityPolicyService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<GetSecurityPolicyResponse>> GetSecurityPolicyAsync(CancellationToken ct = default)
    {
        return await GetAsync<GetSecurityPolicyResponse>(ApiBase, ct);
    }

    public async Task<ServiceResponse<bool>> SaveSecurityPolicyAsync(SaveSecurityPolicyRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>(ApiBase, request, ct);
    }
}
