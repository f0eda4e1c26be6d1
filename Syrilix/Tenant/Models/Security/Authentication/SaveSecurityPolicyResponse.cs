/*
 * Reports only whether saving the security policy succeeded.
 */
namespace Syrilix.Tenant.Models.Security.Authentication;

public class SaveSecurityPolicyResponse
{
    public bool Success { get; set; }
}
