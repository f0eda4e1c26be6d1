using Syrilix.Shared.Serialization;
using System;

namespace Syrilix.Tenant.Models.Integration
{
    /// <summary>
    /// Carries only the token, with no tenant or user identifiers.
    /// </summary>
    public class CommunityTenantExchangeSsoTokenRequest
    {
        /// <summary>
        /// Single-use SSO token issued by the Tenant Host.
        /// Obtained from the query string of the initial request.
        /// </summary>
        [SensitiveAttribute]
        public string SsoToken { get; set; } = string.Empty;
    }
}
