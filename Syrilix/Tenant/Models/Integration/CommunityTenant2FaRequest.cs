/*
 * Pairs a two-factor challenge token with a verification code, and both are marked with
 * SensitiveAttribute.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Integration
{
    public class CommunityTenant2FaRequest
    {
        [SensitiveAttribute]
        public string TwoFactorChallengeToken { get; set; } = string.Empty;
        [SensitiveAttribute]
        public string Code { get; set; } = string.Empty;
    }
}
