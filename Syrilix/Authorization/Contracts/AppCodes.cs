/*
 * Canonical application codes plus the underscore and dot prefixes that AppModules matches to map
 * module and permission codes to their owning application; all values are upper-case to match
 * AppModules' upper-cased input.
 */
namespace Syrilix.Authorization.Contracts {
    /// <summary>
    /// Identificadores canónicos de aplicación (<c>Application.Code</c> en Auth). Contratos compartidos JWT / portal / LAN.
    /// </summary>
    public static class AppCodes {
        public const string Erp          = "ERP";
        public const string Crm          = "CRM";
        public const string Cm           = "CM";
        public const string Sentinel     = "SENTINEL";
        public const string Community    = "COMMUNITY";
        public const string Admin        = "ADMIN";
        public const string Tenant       = "TENANT";
        public const string All          = "ALL";

        /// <summary>
        /// Each suite has an underscore and a dot form, so CRM_X and CRM.X resolve alike.
        /// </summary>
        public const string ErpPrefix       = "ERP_";
        public const string ErpDotPrefix    = "ERP.";
        public const string CrmPrefix       = "CRM_";
        public const string CrmDotPrefix    = "CRM.";
        public const string CmPrefix        = "CM_";
        public const string CmDotPrefix     = "CM.";
        public const string SentinelPrefix  = "SENTINEL_";
        public const string SentinelDotPrefix = "SENTINEL.";
        public const string SystemPrefix    = "SYS_";
        public const string TenantPrefix    = "TENANT_";
        public const string AdminPrefix     = "ADMIN_";

        /// <summary>
        /// Holds the five suite apps only; Admin, Tenant and All are left out.
        /// </summary>
        public static IReadOnlyList<string> CommercialSuiteApps { get; } = [Erp, Crm, Cm, Sentinel, Community];
    }
}
