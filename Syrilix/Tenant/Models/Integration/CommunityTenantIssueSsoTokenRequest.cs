using System;

namespace Syrilix.Tenant.Models.Integration
{
    public class CommunityTenantIssueSsoTokenRequest
    {
        /// <summary>
        /// Source application requesting the SSO token.
        /// Must be one of: <c>ERP</c>, <c>CRM</c>, <c>HOST</c>.
        /// </summary>
        public string SourceApp { get; set; } = "ERP";
        /// <summary>
        /// TenantId and UserId are not nullable, so omitted values arrive as Guid.Empty.
        /// </summary>
        public Guid TenantId { get; set; }
        public Guid UserId { get; set; }
        /// <summary>
        /// SelectedCompanyId may be null.
        /// </summary>
        public Guid? SelectedCompanyId { get; set; }
    }
}
