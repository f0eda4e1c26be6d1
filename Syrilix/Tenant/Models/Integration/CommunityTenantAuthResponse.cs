/*
 * Login outcome. When RequiresTwoFactor is set, TwoFactorChallengeToken carries the token that
 * CommunityTenant2FaRequest has a field for.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Integration;

public class CommunityTenantAuthResponse
{
    public bool Status { get; set; }
    public string? Message { get; set; }
    public bool RequiresTwoFactor { get; set; }
    [SensitiveAttribute]
    public string? TwoFactorChallengeToken { get; set; }
    public CommunityTenantUserProfileDto? UserProfile { get; set; }
}
