/*
 * Declares reading and saving the security policy. Both methods return a SecurityPolicyDto
 * directly, not nullable and not wrapped in ServiceResponse, and neither takes an id.
 */
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.SecurityPolicies;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminSecurityPolicyClient
{
    Task<SecurityPolicyDto> GetSecurityPolicyAsync(string? authToken = null, CancellationToken ct = default);
    Task<SecurityPolicyDto> SaveSecurityPolicyAsync(SaveSecurityPolicyRequest request, string? authToken = null, CancellationToken ct = default);
}
