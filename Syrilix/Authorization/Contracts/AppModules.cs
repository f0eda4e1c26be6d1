/*
 * Module codes grouped by suite, with helpers that turn a free-form module or permission code into
 * its owning app. Every helper trims and upper-cases its input first and returns false or null for
 * null or blank input. ResolveParentAppCode works from module codes and knows bare roots plus
 * ERP's unprefixed module names, while InferAppCodeFromPermissionKey only looks at prefixes and
 * also maps SYS_, TENANT_ and ADMIN_ keys to ADMIN. The two CRM predicates split CRM codes into
 * granular submodules and root or niche codes.
 */
namespace Syrilix.Authorization.Contracts {
    public static class AppModules {
        public const string Inventory     = "INVENTORY";
        public const string Sales         = "SALES";
        public const string Purchases     = "PURCHASES";
        public const string Production    = "PRODUCTION";
        public const string Finance       = "FINANCE";
        public const string Store         = "STORE";
        /// <summary>
        /// Distinct from Store, but both resolve to ERP in ResolveParentAppCode.
        /// </summary>
        public const string ErpStore      = "ERP_STORE";
        public const string Hr            = "HR";

        // ---------- CRM family ----------
        public const string Crm           = "CRM";
        /// <summary>
        /// Short CRM submodule codes; IsGranularCrmSubmodule also accepts CRM_SYS, which has no
        /// constant here.
        /// </summary>
        public const string CrmPreSale    = "CRM_PRE";
        public const string CrmInventory  = "CRM_INV";
        public const string CrmSupport    = "CRM_SUP";
        public const string CrmPostSale   = "CRM_POST";
        public const string CrmMessaging  = "CRM_MSG";
        public const string CrmAutomation = "CRM_AUTOMATION";
        public const string CrmSettings   = "CRM_SETTINGS";

        // ---------- CM family ----------
        public const string Cm               = "CM";
        public const string CmStudio         = "CM_STUDIO";
        public const string CmDrafts         = "CM_DRAFTS";
        public const string CmSlots          = "CM_SLOTS";
        public const string CmInbox          = "CM_INBOX";
        public const string CmBrandProfile   = "CM_BRAND_PROFILE";
        public const string CmIdeas          = "CM_IDEAS";
        public const string CmAnalytics      = "CM_ANALYTICS";
        public const string CmSecurity       = "CM_SECURITY";

        // ---------- Sentinel family (raíz + submódulos de permiso para anotaciones por acción) ----------
        public const string Sentinel         = "SENTINEL";
        public const string SentinelCameras  = "SENTINEL_CAMERAS";
        public const string SentinelVms      = "SENTINEL_VMS";
        public const string SentinelIncidents = "SENTINEL_INCIDENTS";
        public const string SentinelAi       = "SENTINEL_AI";
        public const string SentinelSecurity = "SENTINEL_SECURITY";
        public const string SentinelAiRules  = "SENTINEL_AI_RULES";
        public const string SentinelAlertsSms = "SENTINEL_ALERTS_SMS";
        public const string SentinelShopAnalytics = "SENTINEL_SHOP_ANALYTICS";
        public const string SentinelPosAudit = "SENTINEL_POS_AUDIT";

        /// <summary>CRM granular submodule codes (SYS_* naming in Auth seed; grants use these codes).</summary>
        public static bool IsGranularCrmSubmodule(string? moduleCode)
        {
            // Normalizing first lets a padded, lower-case value such as crm_pre match the
            // upper-case constants below.
            string? code = moduleCode?.Trim().ToUpperInvariant();
            // Exact codes hit first; otherwise any CRM. code counts, and a CRM_ code counts only
            // with one of the listed endings. Examples: CRM_SALES and CRM.LEADS give true, while
            // CRM, CRM_AUTO and CRM_GEN give false.
            return code switch {
                null or "" => false,
                CrmPreSale or CrmInventory or CrmSupport or CrmMessaging or "CRM_SYS" or CrmPostSale or CrmAutomation or CrmSettings => true,
                _ => code.StartsWith("CRM.", StringComparison.Ordinal)
                     || (code.StartsWith("CRM_", StringComparison.Ordinal)
                         && (code.EndsWith("_PRESALE", StringComparison.Ordinal)
                             || code.EndsWith("_SALES", StringComparison.Ordinal)
                             || code.EndsWith("_INVENTORY", StringComparison.Ordinal)
                             || code.EndsWith("_SUPPORT", StringComparison.Ordinal)
                             || code.EndsWith("_POSTSALE", StringComparison.Ordinal)
                             || code.EndsWith("_MESSAGING", StringComparison.Ordinal)
                             || code.EndsWith("_AUTOMATION", StringComparison.Ordinal)
                             || code.EndsWith("_SYSTEM", StringComparison.Ordinal))),
            };
        }

        /// <summary>
        /// Exact-match test for the root CRM code and its niche variants, after trimming and
        /// upper-casing; null falls to the default arm and yields false. Checked one by one, none
        /// of these codes passes IsGranularCrmSubmodule, so the two predicates never both return
        /// true.
        /// </summary>
        public static bool IsCrmRootOrNiche(string? moduleCode)
        {
            return moduleCode?.Trim().ToUpperInvariant() switch {
                Crm or "CRM_GEN" or "CRM_GENERIC" or "CRM_AUTO" or "CRM_SOFT" or "CRM_REAL" or "CRM_AUTOMOTIVE" or "CRM_SERVICES" or "CRM_REAL_ESTATE" => true,
                _ => false,
            };
        }

        /// <summary>
        /// Código de suite (<c>ERP</c>, <c>CRM</c>, …) dueño del módulo. Los submódulos conservan códigos propios (<c>CRM_PRE</c>) pero heredan la app padre.
        /// </summary>
        public static string? ResolveParentAppCode(string? moduleCode)
        {
            string? code = moduleCode?.Trim().ToUpperInvariant();
            // Arms run in order: bare ERP and the unprefixed ERP module names such as HR or STORE
            // come first, then each family's bare root, then its underscore or dot prefix. CRM_
            // and CM_ cannot overlap, since CRM_ codes do not begin with CM_. Example: a padded
            // crm_sup becomes CRM_SUP and returns CRM; SENTINEL_AI returns SENTINEL; COMMUNITY
            // matches only exactly; ADMIN or TENANT codes return null.
            return code switch {
                null or "" => null,
                AppCodes.Erp or Inventory or Sales or Purchases or Production or Finance or Store or ErpStore or Hr => "ERP",
                _ when code.StartsWith("ERP_", StringComparison.Ordinal)
                       || code.StartsWith("ERP.", StringComparison.Ordinal) => "ERP",
                Crm => Crm,
                _ when code.StartsWith(AppCodes.CrmPrefix, StringComparison.Ordinal)
                       || code.StartsWith(AppCodes.CrmDotPrefix, StringComparison.Ordinal) => Crm,
                Cm => Cm,
                _ when code.StartsWith(AppCodes.CmPrefix, StringComparison.Ordinal)
                       || code.StartsWith(AppCodes.CmDotPrefix, StringComparison.Ordinal) => Cm,
                Sentinel => Sentinel,
                _ when code.StartsWith(AppCodes.SentinelPrefix, StringComparison.Ordinal)
                       || code.StartsWith(AppCodes.SentinelDotPrefix, StringComparison.Ordinal) => Sentinel,
                "COMMUNITY" => "COMMUNITY",
                _ => null,
            };
        }

        /// <summary>
        /// App owner inferred from a permission code prefix (e.g. <c>ERP_INV_READ</c>) even when the permission is not yet seeded in <c>Permission</c>.
        /// </summary>
        public static string? InferAppCodeFromPermissionKey(string? permissionKey)
        {
            string? key = permissionKey?.Trim().ToUpperInvariant();
            // Prefix-only: a bare key such as ERP or CRM without a separator returns null, and
            // COMMUNITY keys are not recognised. Examples: erp_inv_read gives ERP, CM.POST.READ
            // gives CM, SYS_USERS_READ and TENANT_X both give ADMIN.
            return key switch {
                null or "" => null,
                _ when key.StartsWith("ERP_", StringComparison.Ordinal)
                       || key.StartsWith("ERP.", StringComparison.Ordinal) => "ERP",
                _ when key.StartsWith(AppCodes.CrmPrefix, StringComparison.Ordinal)
                       || key.StartsWith(AppCodes.CrmDotPrefix, StringComparison.Ordinal) => Crm,
                _ when key.StartsWith(AppCodes.CmPrefix, StringComparison.Ordinal)
                       || key.StartsWith(AppCodes.CmDotPrefix, StringComparison.Ordinal) => Cm,
                _ when key.StartsWith(AppCodes.SentinelPrefix, StringComparison.Ordinal)
                       || key.StartsWith(AppCodes.SentinelDotPrefix, StringComparison.Ordinal) => Sentinel,
                _ when key.StartsWith(AppCodes.SystemPrefix, StringComparison.Ordinal)
                       || key.StartsWith(AppCodes.TenantPrefix, StringComparison.Ordinal)
                       || key.StartsWith(AppCodes.AdminPrefix, StringComparison.Ordinal) => "ADMIN",
                _ => null,
            };
        }
    }
}
