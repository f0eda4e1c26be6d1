/*
 * Reads and saves the security policy through ServiceResponse-wrapped calls; saving reports only a
 * success flag.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Security.Authentication;

namespace Syrilix.Tenant.Client.Services.Security
{
    public interface ISecurityPolicyService
    {
        Task<ServiceResponse<GetSecurityPolicyResponse>> GetSecurityPolicyAsync(CancellationToken ct = default);
        Task<ServiceResponse<bool>> SaveSecurityPolicyAsync(SaveSecurityPolicyRequest request, CancellationToken ct = default);
    }
}
