using System;
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Integration
{
    /// <summary>
    /// Cross-domain Single Sign-On token issued by the Tenant Host.
    /// The target application calls <c>/api/security/community-auth/exchange-sso-token</c>
    /// with this token to obtain a native session.
    /// </summary>
    public class CommunityTenantSsoTokenResponse
    {
        /// <summary>
        /// Single-use SSO token issued by the Tenant Host.
        /// Obtained from the query string of the initial request.
        /// </summary>
        [SensitiveAttribute]
        public string SsoToken { get; set; } = string.Empty;
        /// <summary>
        /// The type does not enforce UTC. Its value is DateTime.MinValue unless it is set, so
        /// compare it against DateTime.UtcNow.
        /// </summary>
        public DateTime ExpiresAtUtc { get; set; }
    }
}
