/*
 * An empty request; reading the security policy takes no parameters.
 */
namespace Syrilix.ERP.Models.Security.Authentication;

public class GetSecurityPolicyRequest
{
}
