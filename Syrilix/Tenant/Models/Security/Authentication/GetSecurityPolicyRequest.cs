/*
 * Has no members, so a policy read takes no filters.
 */
namespace Syrilix.Tenant.Models.Security.Authentication;

public class GetSecurityPolicyRequest
{
}
