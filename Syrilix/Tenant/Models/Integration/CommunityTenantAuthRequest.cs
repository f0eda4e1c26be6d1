/*
 * Login credentials for a community tenant: a user name or email, a password marked sensitive, an
 * optional tenant slug and a remember-me flag.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Integration;

public class CommunityTenantAuthRequest
{
    public string UserNameOrEmail { get; set; } = string.Empty;
    [SensitiveAttribute]
    public string Password { get; set; } = string.Empty;
    public string? TenantSlug { get; set; }
    public bool RememberMe { get; set; }
}
