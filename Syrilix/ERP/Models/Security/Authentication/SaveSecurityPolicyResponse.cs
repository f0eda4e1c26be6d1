/*
 * Reports whether saving the security policy succeeded.
 */
namespace Syrilix.ERP.Models.Security.Authentication;

public class SaveSecurityPolicyResponse
{
    public bool Success { get; set; }
}
