/*
 * Defines the catalogue of permission keys as string constants grouped in nested static classes,
 * plus helpers that list, classify, license and label those keys. GetAll and
 * GetCategorizedPermissions find the constants by reflection. The categorized result also seeds a
 * lazily built key-to-category map, which GetCategoryForPermissionKey reads before it falls back
 * to prefix rules. GetModuleFromPermissionKey turns a key or a category name into a module code,
 * and IsPermissionLicensed passes that code to IsModuleLicensed to test it against a list of
 * active app module codes. GetModuleFromCategory gives the same kind of code from a category name.
 * GetFriendlyName picks a Spanish display label from two case-insensitive tables and formats the
 * action text itself when neither table matches.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Syrilix.Authorization.Contracts;

/// <summary>
/// A constant counts as a permission only if it is a public const string at the first or second
/// level of nesting below this class, because the reflection in GetAll and
/// GetCategorizedPermissions looks no deeper. A constant nested a level further, declared static
/// readonly, or placed in a non-public nested class is left out of both lists and of the category
/// map without any error.
/// </summary>
public static class Permissions
{
    /// <summary>
    /// Inside Permissions the name System binds to this nested class, so nameof(System) further
    /// down yields "System". Any fully qualified name starting with System. that is written inside
    /// this class would be looked up here rather than in the System namespace unless it is prefixed
    /// with global::.
    /// </summary>
    public static class System
    {
        /// <summary>
        /// The values, not the field names, are what the lookups and licensing checks see. Each
        /// value here is listed under the category "System", the name of this class.
        /// </summary>
        public const string User = "SYS_USER";
        public const string Role = "SYS_ROLE";
        public const string AuditLog = "SYS_AUDITLOG";
        public const string Report = "SYS_REPORT";
        public const string Cloud = "SYS_CLOUD";
        public const string Backup = "SYS_BACKUP";
        public const string ErrorLog = "SYS_ERRORLOG";
        public const string City = "SYS_CITY";
        public const string State = "SYS_STATE";
        public const string Storage = "SYS_STORAGE";
        public const string DocumentType = "SYS_DOCUMENT_TYPE";
        public const string Iva = "SYS_IVA";
        public const string Dashboard = "SYS_DASHBOARD";
        public const string AiEngine = "SYS_AI";
        public const string Reports = "SYS_REPORTS";
        public const string Company = "SYS_COMPANY";
        public const string Client = "SYS_CLIENT";
    }

    /// <summary>
    /// ERP declares no constants of its own, so GetCategorizedPermissions creates no "ERP" entry.
    /// Its keys appear only under dotted names such as "ERP.Inventory" and "ERP.Sales".
    /// </summary>
    public static class ERP
    {
        public static class Inventory
        {
            public const string Product = "ERP_INV_PRODUCT";
            public const string Category = "ERP_INV_CATEGORY";
            public const string Mark = "ERP_INV_MARK";
            public const string Unit = "ERP_INV_UNIT";
            public const string Warehouse = "ERP_INV_WAREHOUSE";
            public const string Batch = "ERP_INV_BATCH";
            public const string SerialNumber = "ERP_INV_SERIAL";
            public const string Transfer = "ERP_INV_TRANSFER";
            public const string ProductExpiration = "ERP_INV_EXPIRATION";
            public const string StockAdjustment = "ERP_INV_ADJUSTMENT";
            public const string StockMovementLog = "ERP_INV_MOV_LOG";
            public const string PhysicalInventory = "ERP_INV_PHYSICAL_INV";
            public const string ProductPrice = "ERP_INV_PRODUCT_PRICE";
            public const string PriceList = "ERP_INV_PRICE_LIST";
            public const string PriceUpdate = "ERP_INV_PRICE_UPDATE";
            public const string ShelfTag = "ERP_INV_SHELF_TAG";
        }

        public static class Sales
        {
            public const string Sale = "ERP_SALES_SALE";
            public const string Order = "ERP_SALES_ORDER";
            public const string DeliveryNote = "ERP_SALES_DELIVERY_NOTE";
            public const string Quotation = "ERP_SALES_QUOTATION";
            public const string Reprint = "ERP_SALES_REPRINT";
            public const string PointOfSale = "ERP_SALES_POS";
            public const string FiscalExport = "ERP_SALES_FISCAL_EXPORT";
            public const string CreditNote = "ERP_SALES_CREDIT_NOTE";
            /// <summary>
            /// This key sits under ERP.Sales but carries the SYS_ prefix. The category map
            /// therefore reports it as "ERP.Sales". GetModuleFromPermissionKey goes by prefix alone
            /// and returns null for it, so IsPermissionLicensed allows it whatever modules are
            /// active.
            /// </summary>
            public const string PaymentProvider = "SYS_PAYMENT_PROV";
            public const string Store = "ERP_SALES_STORE";
        }

        public static class Purchases
        {
            public const string Purchase = "ERP_PUR_PURCHASE";
            public const string Provider = "ERP_PUR_PROVIDER";
        }

        /// <summary>
        /// Of these keys, only ERP_PROD_ORDER and ERP_PROD_FORMULA have entries in
        /// KeyFriendlyNames. The others get their label from the action table or from the
        /// formatting fallback in GetFriendlyName.
        /// </summary>
        public static class Production
        {
            public const string ProductionOrder = "ERP_PROD_ORDER";
            public const string ProductionFormula = "ERP_PROD_FORMULA";
            public const string BillOfMaterials = "ERP_PROD_BOM";
            public const string WorkCenter = "ERP_PROD_WORK_CENTER";
            public const string Routing = "ERP_PROD_ROUTING";
        }

        /// <summary>
        /// ERP_FIN_REFUND has no KeyFriendlyNames entry either, so its label also depends on the
        /// action passed to GetFriendlyName.
        /// </summary>
        public static class Finance
        {
            public const string FinanceModule = "ERP_FIN_FINANCE";
            public const string Refund = "ERP_FIN_REFUND";
        }
    }

    /// <summary>
    /// Like ERP, CRM holds only nested groups. Its reflected categories are therefore
    /// "CRM.PreSale", "CRM.Inventory" and so on, never plain "CRM".
    /// </summary>
    public static class CRM
    {
        public static class PreSale
        {
            public const string Lead = "CRM_PRE_LEAD";
            public const string Opportunity = "CRM_PRE_OPPORTUNITY";
            public const string Pipeline = "CRM_PRE_PIPELINE";
            public const string Activity = "CRM_PRE_ACTIVITY";
            public const string Task = "CRM_PRE_TASK";
            public const string Note = "CRM_PRE_NOTE";
            public const string Company = "CRM_PRE_COMPANY";
            public const string Contact = "CRM_PRE_CONTACT";
            public const string Deal = "CRM_PRE_DEAL";
        }

        /// <summary>
        /// These keys repeat the trailing names used in ERP.Inventory but with a different prefix.
        /// As a result, CRM_INV_PRODUCT resolves to module CRM_INV, while ERP_INV_PRODUCT resolves
        /// to INVENTORY.
        /// </summary>
        public static class Inventory
        {
            public const string Product = "CRM_INV_PRODUCT";
            public const string Category = "CRM_INV_CATEGORY";
            public const string Mark = "CRM_INV_MARK";
            public const string Unit = "CRM_INV_UNIT";
        }

        public static class Support
        {
            public const string WorkOrder = "CRM_SUP_WORKORDER";
        }

        public static class PostSale
        {
            public const string Contract = "CRM_POST_CONTRACT";
        }

        public static class Messaging
        {
            public const string Channel = "CRM_MSG_CHANNEL";
            public const string Message = "CRM_MSG_MESSAGE";
            public const string MessageTemplate = "CRM_MSG_TEMPLATE";
        }

        public static class Automation
        {
            public const string Rule = "CRM_AUTO_RULE";
        }

        public static class Settings
        {
            public const string CustomField = "CRM_SYS_CUSTOMFIELD";
            public const string Tag = "CRM_SYS_TAG";
        }
    }

    /// <summary>
    /// GetModuleFromPermissionKey has no rule for TENANT_ keys, just as it has none for SYS_ keys,
    /// and returns null for them. IsPermissionLicensed therefore reports these keys as licensed
    /// even for a null module list. GetModuleFromCategory likewise maps the "Tenant" category to
    /// null.
    /// </summary>
    public static class Tenant
    {
        public const string Impersonate = "TENANT_IMPERSONATE";
        public const string Management = "TENANT_MGMT";
        public const string AppModule = "TENANT_MODULES";
        public const string SubscriptionPlan = "TENANT_BILLING";
        public const string App = "TENANT_APP";
        public const string User = "TENANT_USER";
        public const string Role = "TENANT_ROLE";
        public const string Company = "TENANT_COMPANY";
        public const string Cloud = "TENANT_CLOUD";
        public const string Backup = "TENANT_BACKUP";
        public const string Log = "TENANT_LOG";
    }

    /// <summary>
    /// Each of these values is also a module code with the same text. GetModuleFromPermissionKey
    /// maps each one to itself, and IsModuleLicensed has a dedicated arm for each.
    /// </summary>
    public static class Sentinel
    {
        public const string Cameras = "SENTINEL_CAMERAS";
        public const string Vms = "SENTINEL_VMS";
        public const string Incidents = "SENTINEL_INCIDENTS";
        public const string Ai = "SENTINEL_AI";
        public const string Security = "SENTINEL_SECURITY";
    }

    /// <summary>
    /// Every CM_ key maps to the single module code "CM". IsModuleLicensed grants that code when
    /// any active entry starts with "CM".
    /// </summary>
    public static class CM
    {
        public const string Studio = "CM_STUDIO";
        public const string Drafts = "CM_DRAFTS";
        public const string Slots = "CM_SLOTS";
        public const string Inbox = "CM_INBOX";
        public const string BrandProfile = "CM_BRAND_PROFILE";
        public const string Ideas = "CM_IDEAS";
        public const string Analytics = "CM_ANALYTICS";
        public const string Security = "CM_SECURITY";
    }

    /// <summary>
    /// Returns all non-empty constants from the top-level groups and from their nested groups,
    /// flattened into one list. The list is not de-duplicated, so a value declared in two groups
    /// would appear twice.
    /// </summary>
    public static List<string> GetAll()
    {
        var list = new List<string>();
        // GetNestedTypes() without binding flags returns public nested types only.
        var nestedTypes = typeof(Permissions).GetNestedTypes();

        foreach (var type in nestedTypes)
        {
            var fields = type.GetFields();
            // IsLiteral is true only for const fields, so static readonly strings are skipped.
            // GetValue(null) works because constants are static.
            foreach (var field in fields)
                if (field.IsLiteral && field.FieldType == typeof(string))
                    list.Add(field.GetValue(null)?.ToString() ?? string.Empty);

            // Only one further level is searched. That covers groups such as ERP.Inventory but
            // nothing nested inside them.
            var innerNested = type.GetNestedTypes();
            foreach (var inner in innerNested)
            {
                var innerFields = inner.GetFields();
                foreach (var field in innerFields)
                    if (field.IsLiteral && field.FieldType == typeof(string))
                        list.Add(field.GetValue(null)?.ToString() ?? string.Empty);
            }
        }

        // Removes empty strings, including any produced by the null-to-empty coalescing above, so
        // an empty constant never becomes a permission.
        return list.Where(x => !string.IsNullOrEmpty(x)).ToList();
    }

    /// <summary>
    /// Builds the category-to-keys table that seeds PermissionKeyToCategoryMap. Top-level groups
    /// are keyed by their class name ("System", "Tenant", "Sentinel", "CM"), and second-level
    /// groups by "Outer.Inner", for example "ERP.Sales" or "CRM.Messaging". A group with no
    /// non-empty constants gets no entry, which is why "ERP" and "CRM" are absent.
    /// </summary>
    public static Dictionary<string, List<string>> GetCategorizedPermissions()
    {
        var result = new Dictionary<string, List<string>>();
        var nestedTypes = typeof(Permissions).GetNestedTypes();

        foreach (var type in nestedTypes)
        {
            // Applies the same filter as GetAll, but keeps the values grouped per class instead of
            // flattening them.
            var fields = type.GetFields()
                .Where(f => f.IsLiteral && f.FieldType == typeof(string))
                .Select(f => f.GetValue(null)?.ToString() ?? string.Empty)
                .Where(v => !string.IsNullOrEmpty(v))
                .ToList();

            if (fields.Count > 0)
                result[type.Name] = fields;

            // Nested groups are scanned whether or not the outer group had constants of its own.
            // This is how ERP and CRM contribute their sub-groups.
            var innerNested = type.GetNestedTypes();
            foreach (var inner in innerNested)
            {
                var innerFields = inner.GetFields()
                    .Where(f => f.IsLiteral && f.FieldType == typeof(string))
                    .Select(f => f.GetValue(null)?.ToString() ?? string.Empty)
                    .Where(v => !string.IsNullOrEmpty(v))
                    .ToList();

                // This dotted name is what GetCategoryForPermissionKey returns and what
                // GetModuleFromCategory and GetModuleFromPermissionKey recognise, for example
                // "ERP.Production" becomes PRODUCTION. Renaming a nested class therefore changes
                // these strings.
                if (innerFields.Count > 0)
                    result[$"{type.Name}.{inner.Name}"] = innerFields;
            }
        }

        return result;
    }

    /// <summary>
    /// Built on first use from GetCategorizedPermissions and reused afterwards. With its default
    /// mode, Lazy&lt;T&gt; runs the factory only once, even if several threads make the first call
    /// together. Keys compare case-insensitively, so "sys_user" finds "System". If one value were
    /// declared in two groups, the group visited later would overwrite the earlier mapping.
    /// </summary>
    private static readonly Lazy<Dictionary<string, string>> PermissionKeyToCategoryMap = new(() =>
    {
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var categories = GetCategorizedPermissions();
        foreach ((string mod, var keys) in categories)
            foreach (string key in keys)
                map[key] = mod;
        return map;
    });

    /// <summary>
    /// Returns the category name for a key. Declared keys are answered from the reflected map,
    /// undeclared ones are classified by prefix, and blank or unrecognised input gets "System".
    /// Examples: "erp_sales_sale" finds "ERP.Sales" in the map; an undeclared "CRM_PRE_FOO" falls
    /// to the prefix rules and gets "CRM.PreSale"; "ERP_OTHER" matches no prefix and yields
    /// "System".
    /// </summary>
    public static string GetCategoryForPermissionKey(string permissionKey)
    {
        // Blank input is filed under "System" instead of raising an error, the same answer as the
        // final fallback.
        if (string.IsNullOrWhiteSpace(permissionKey))
            return "System";

        // The map is consulted first, so a declared key's group wins over its prefix;
        // SYS_PAYMENT_PROV, for example, returns "ERP.Sales".
        if (PermissionKeyToCategoryMap.Value.TryGetValue(permissionKey, out var category))
            return category;

        // These rules are reached only by keys absent from the map. The first match wins.
        if (permissionKey.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase)) return nameof(System);
        if (permissionKey.StartsWith("ERP_INV_", StringComparison.OrdinalIgnoreCase)) return "ERP.Inventory";
        if (permissionKey.StartsWith("ERP_SALES_", StringComparison.OrdinalIgnoreCase)) return "ERP.Sales";
        if (permissionKey.StartsWith("ERP_PUR_", StringComparison.OrdinalIgnoreCase)) return "ERP.Purchases";
        if (permissionKey.StartsWith("ERP_PROD_", StringComparison.OrdinalIgnoreCase)) return "ERP.Production";
        if (permissionKey.StartsWith("ERP_FIN_", StringComparison.OrdinalIgnoreCase)) return "ERP.Finance";
        // "CM_" can never match a key that starts with "CRM_", so checking it before the CRM rules
        // does not change their results.
        if (permissionKey.StartsWith("CM_", StringComparison.OrdinalIgnoreCase)) return nameof(CM);
        if (permissionKey.StartsWith("CRM_PRE_", StringComparison.OrdinalIgnoreCase)) return "CRM.PreSale";
        if (permissionKey.StartsWith("CRM_INV_", StringComparison.OrdinalIgnoreCase)) return "CRM.Inventory";
        if (permissionKey.StartsWith("CRM_SUP_", StringComparison.OrdinalIgnoreCase)) return "CRM.Support";
        if (permissionKey.StartsWith("CRM_POST_", StringComparison.OrdinalIgnoreCase)) return "CRM.PostSale";
        if (permissionKey.StartsWith("CRM_MSG_", StringComparison.OrdinalIgnoreCase)) return "CRM.Messaging";
        if (permissionKey.StartsWith("CRM_AUTO_", StringComparison.OrdinalIgnoreCase)) return "CRM.Automation";
        if (permissionKey.StartsWith("CRM_SYS_", StringComparison.OrdinalIgnoreCase)) return "CRM.Settings";
        // Reached only by CRM_ keys that none of the specific CRM prefixes above matched. It must
        // stay after them, or every CRM key would fall into the generic "CRM" category.
        if (permissionKey.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase)) return nameof(CRM);
        if (permissionKey.StartsWith("TENANT_", StringComparison.OrdinalIgnoreCase)) return nameof(Tenant);
        if (permissionKey.StartsWith("SENTINEL_", StringComparison.OrdinalIgnoreCase)) return nameof(Sentinel);

        // Unrecognised prefixes end here, including ERP_ keys outside the five ERP prefixes above.
        return "System";
    }

    /// <summary>
    /// Maps either a permission key in underscore form (for example "ERP_SALES_SALE") or a category
    /// name in dotted form (for example "ERP.Sales") to a module code that IsModuleLicensed
    /// understands; both of these examples yield "SALES". A null result means the key belongs to no
    /// licensable module, which IsPermissionLicensed treats as allowed. The prefixes carry no
    /// trailing underscore, so they also match longer words that begin the same way, and the first
    /// matching rule wins.
    /// </summary>
    public static string? GetModuleFromPermissionKey(string permissionKey)
    {
        // Blank input returns null, which IsPermissionLicensed reads as licensed.
        if (string.IsNullOrWhiteSpace(permissionKey))
            return null;

        if (permissionKey.StartsWith("ERP_PROD", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("ERP.Production", StringComparison.OrdinalIgnoreCase))
            return "PRODUCTION";
        if (permissionKey.StartsWith("ERP_INV", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("ERP.Inventory", StringComparison.OrdinalIgnoreCase))
            return "INVENTORY";
        if (permissionKey.StartsWith("ERP_SALES", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("ERP.Sales", StringComparison.OrdinalIgnoreCase))
            return "SALES";
        if (permissionKey.StartsWith("ERP_PUR", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("ERP.Purchases", StringComparison.OrdinalIgnoreCase))
            return "PURCHASES";
        if (permissionKey.StartsWith("ERP_FIN", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("ERP.Finance", StringComparison.OrdinalIgnoreCase))
            return "FINANCE";
        if (permissionKey.StartsWith("CRM_PRE", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("CRM.PreSale", StringComparison.OrdinalIgnoreCase))
            return "CRM_PRE";
        if (permissionKey.StartsWith("CRM_INV", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("CRM.Inventory", StringComparison.OrdinalIgnoreCase))
            return "CRM_INV";
        if (permissionKey.StartsWith("CRM_SUP", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("CRM.Support", StringComparison.OrdinalIgnoreCase))
            return "CRM_SUP";
        if (permissionKey.StartsWith("CRM_POST", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("CRM.PostSale", StringComparison.OrdinalIgnoreCase))
            return "CRM_POST";
        if (permissionKey.StartsWith("CRM_MSG", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("CRM.Messaging", StringComparison.OrdinalIgnoreCase))
            return "CRM_MSG";
        if (permissionKey.StartsWith("CRM_AUTO", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("CRM.Automation", StringComparison.OrdinalIgnoreCase))
            return "CRM_AUTOMATION";
        if (permissionKey.StartsWith("CRM_SYS", StringComparison.OrdinalIgnoreCase) ||
            permissionKey.StartsWith("CRM.Settings", StringComparison.OrdinalIgnoreCase))
            return "CRM_SETTINGS";
        // The generic CRM rule catches CRM keys or categories that the specific rules above
        // missed; for example "CRM.Other" gives "CRM". It must stay after them. The "CM" rule
        // follows, and since "CRM" does not begin with "CM" the two never overlap.
        if (permissionKey.StartsWith("CRM", StringComparison.OrdinalIgnoreCase)) return "CRM";
        if (permissionKey.StartsWith("CM", StringComparison.OrdinalIgnoreCase)) return "CM";
        // The specific Sentinel codes come before the bare SENTINEL rule. Because matching is by
        // prefix, a key such as "SENTINEL_AI_RULES" stops at the SENTINEL_AI rule.
        if (permissionKey.StartsWith("SENTINEL_CAMERAS", StringComparison.OrdinalIgnoreCase)) return "SENTINEL_CAMERAS";
        if (permissionKey.StartsWith("SENTINEL_VMS", StringComparison.OrdinalIgnoreCase)) return "SENTINEL_VMS";
        if (permissionKey.StartsWith("SENTINEL_INCIDENTS", StringComparison.OrdinalIgnoreCase)) return "SENTINEL_INCIDENTS";
        if (permissionKey.StartsWith("SENTINEL_AI", StringComparison.OrdinalIgnoreCase)) return "SENTINEL_AI";
        if (permissionKey.StartsWith("SENTINEL_SECURITY", StringComparison.OrdinalIgnoreCase)) return "SENTINEL_SECURITY";
        if (permissionKey.StartsWith("SENTINEL", StringComparison.OrdinalIgnoreCase)) return "SENTINEL";

        // SYS_ keys, TENANT_ keys and any unknown keys end here.
        return null;
    }

    /// <summary>
    /// Decides whether a module code is covered by the list of active app modules. A missing or
    /// empty list licenses nothing. A list that holds the code itself or "ALL" licenses it at once.
    /// Otherwise, umbrella entries such as "ERP", CRM roots or "SENTINEL" grant their sub-modules
    /// only while the list holds no finer-grained entry of the same family, and some granular
    /// entries also grant related ones.
    /// </summary>
    public static bool IsModuleLicensed(string moduleCode, IEnumerable<string>? activeAppModules)
    {
        // A null list licenses nothing here, although IsPermissionLicensed still allows keys that
        // have no module.
        if (activeAppModules == null) return false;
        // Materializes the sequence once, so the many Contains and Any scans below do not
        // re-enumerate it. An IReadOnlyCollection is used as is; anything else is copied into a
        // list.
        var licensed = activeAppModules as IReadOnlyCollection<string> ?? (activeAppModules is ICollection<string> cAct ? cAct.ToList() : activeAppModules.ToList());
        if (licensed.Count == 0) return false;

        // Both checks ignore case, so "inventory" in the list licenses "INVENTORY", and "all"
        // licenses any code.
        if (licensed.Contains(moduleCode, StringComparer.OrdinalIgnoreCase) ||
            licensed.Contains("ALL", StringComparer.OrdinalIgnoreCase)) return true;

        // True when the list names any single ERP area: one of the five area codes, "STORE", or
        // anything starting with ERP_. In that case a plain "ERP" entry no longer licenses the
        // five areas by itself. Example: ["ERP"] licenses INVENTORY, while ["ERP", "ERP_SALES"]
        // licenses SALES through ERP_SALES but not INVENTORY.
        bool hasGranularErp = licensed.Any(m =>
            m.Equals("INVENTORY", StringComparison.OrdinalIgnoreCase) ||
            m.Equals("SALES", StringComparison.OrdinalIgnoreCase) ||
            m.Equals("PURCHASES", StringComparison.OrdinalIgnoreCase) ||
            m.Equals("PRODUCTION", StringComparison.OrdinalIgnoreCase) ||
            m.Equals("FINANCE", StringComparison.OrdinalIgnoreCase) ||
            m.Equals("STORE", StringComparison.OrdinalIgnoreCase) ||
            m.StartsWith("ERP_", StringComparison.OrdinalIgnoreCase));

        // The CRM sub-module arms grant everything when the list has an entry accepted by
        // AppModules.IsCrmRootOrNiche and none accepted by AppModules.IsGranularCrmSubmodule.
        // Otherwise they require an entry that starts with CRM_ and either ends in the matching
        // suffix or equals the code. Example: "CRM_X_PRESALE" licenses CRM_PRE, and also CRM_INV,
        // because that arm accepts _PRESALE, _SALES and _INVENTORY.
        bool hasGranularCrm = licensed.Any(AppModules.IsGranularCrmSubmodule);
        bool hasCrmRoot = licensed.Any(AppModules.IsCrmRootOrNiche);
        // A plain "SENTINEL" entry grants every Sentinel sub-module only while no SENTINEL_ entry
        // exists. Besides an exact match, these SENTINEL_ entries cross-grant: VMS and
        // SHOP_ANALYTICS grant CAMERAS; AI_RULES and SHOP_ANALYTICS grant AI; ALERTS_SMS and
        // POS_AUDIT grant INCIDENTS; POS_AUDIT grants SECURITY; AI grants AI_RULES and
        // SHOP_ANALYTICS; CAMERAS grants SHOP_ANALYTICS; INCIDENTS grants ALERTS_SMS and
        // POS_AUDIT; SECURITY grants POS_AUDIT. Example: ["SENTINEL", "SENTINEL_VMS"] licenses
        // SENTINEL_CAMERAS but not SENTINEL_AI.
        bool hasGranularSentinel = licensed.Any(m => m.StartsWith("SENTINEL_", StringComparison.OrdinalIgnoreCase));

        // The switch compares moduleCode exactly, so only upper-case codes, like those
        // GetModuleFromPermissionKey returns, reach an arm; any other code gives false unless the
        // direct or ALL match above already caught it. "CRM", "CM" and "SENTINEL" are licensed by
        // any entry starting with that text. "ERP" is licensed by any entry starting with ERP, or
        // by one equal, case-sensitively, to one of the five area codes.
        return moduleCode switch
        {
            "INVENTORY" or "PURCHASES" or "SALES" or "PRODUCTION" or "FINANCE" =>
                licensed.Contains("ERP_" + moduleCode, StringComparer.OrdinalIgnoreCase) ||
                (!hasGranularErp && licensed.Contains("ERP", StringComparer.OrdinalIgnoreCase)),

            "CRM" => licensed.Any(m => m.Equals("CRM", StringComparison.OrdinalIgnoreCase) || m.StartsWith("CRM", StringComparison.OrdinalIgnoreCase)),

            "CRM_PRE" => (!hasGranularCrm && hasCrmRoot) ||
                         licensed.Any(m => m.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase) &&
                                           (m.EndsWith("_PRESALE", StringComparison.OrdinalIgnoreCase) || m.Equals("CRM_PRE", StringComparison.OrdinalIgnoreCase))),

            "CRM_INV" => (!hasGranularCrm && hasCrmRoot) ||
                          licensed.Any(m => m.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase) &&
                                            (m.EndsWith("_SALES", StringComparison.OrdinalIgnoreCase) ||
                                             m.EndsWith("_PRESALE", StringComparison.OrdinalIgnoreCase) ||
                                             m.EndsWith("_INVENTORY", StringComparison.OrdinalIgnoreCase) ||
                                             m.Equals("CRM_INV", StringComparison.OrdinalIgnoreCase))),

            "CRM_SUP" => (!hasGranularCrm && hasCrmRoot) ||
                          licensed.Any(m => m.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase) &&
                                            (m.EndsWith("_SUPPORT", StringComparison.OrdinalIgnoreCase) || m.Equals("CRM_SUP", StringComparison.OrdinalIgnoreCase))),

            "CRM_POST" => (!hasGranularCrm && hasCrmRoot) ||
                           licensed.Any(m => m.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase) &&
                                             (m.EndsWith("_POSTSALE", StringComparison.OrdinalIgnoreCase) || m.Equals("CRM_POST", StringComparison.OrdinalIgnoreCase))),

            "CRM_MSG" => (!hasGranularCrm && hasCrmRoot) ||
                          licensed.Any(m => m.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase) &&
                                            (m.EndsWith("_MESSAGING", StringComparison.OrdinalIgnoreCase) || m.Equals("CRM_MSG", StringComparison.OrdinalIgnoreCase))),

            "CRM_AUTOMATION" => (!hasGranularCrm && hasCrmRoot) ||
                                licensed.Any(m => m.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase) &&
                                                  (m.EndsWith("_AUTOMATION", StringComparison.OrdinalIgnoreCase) || m.Equals("CRM_AUTOMATION", StringComparison.OrdinalIgnoreCase))),

            "CRM_SETTINGS" => (!hasGranularCrm && hasCrmRoot) ||
                              licensed.Any(m => m.StartsWith("CRM_", StringComparison.OrdinalIgnoreCase) &&
                                                (m.EndsWith("_SYSTEM", StringComparison.OrdinalIgnoreCase) || m.Equals("CRM_SETTINGS", StringComparison.OrdinalIgnoreCase) || m.Equals("CRM_SYS", StringComparison.OrdinalIgnoreCase))),

            "ERP" => licensed.Contains("ERP", StringComparer.OrdinalIgnoreCase) ||
                     licensed.Any(m => m.StartsWith("ERP", StringComparison.OrdinalIgnoreCase) || m is "INVENTORY" or "SALES" or "PURCHASES" or "PRODUCTION" or "FINANCE"),

            "CM" => licensed.Contains("CM", StringComparer.OrdinalIgnoreCase) || licensed.Any(m => m.StartsWith("CM", StringComparison.OrdinalIgnoreCase)),

            "SENTINEL" => licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase) || licensed.Any(m => m.StartsWith("SENTINEL", StringComparison.OrdinalIgnoreCase)),
            "SENTINEL_CAMERAS" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                                  licensed.Contains("SENTINEL_CAMERAS", StringComparer.OrdinalIgnoreCase) ||
                                  licensed.Contains("SENTINEL_VMS", StringComparer.OrdinalIgnoreCase) ||
                                  licensed.Contains("SENTINEL_SHOP_ANALYTICS", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_VMS" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                              licensed.Contains("SENTINEL_VMS", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_INCIDENTS" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                                    licensed.Contains("SENTINEL_INCIDENTS", StringComparer.OrdinalIgnoreCase) ||
                                    licensed.Contains("SENTINEL_ALERTS_SMS", StringComparer.OrdinalIgnoreCase) ||
                                    licensed.Contains("SENTINEL_POS_AUDIT", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_AI" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                             licensed.Contains("SENTINEL_AI", StringComparer.OrdinalIgnoreCase) ||
                             licensed.Contains("SENTINEL_AI_RULES", StringComparer.OrdinalIgnoreCase) ||
                             licensed.Contains("SENTINEL_SHOP_ANALYTICS", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_SECURITY" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                                   licensed.Contains("SENTINEL_SECURITY", StringComparer.OrdinalIgnoreCase) ||
                                   licensed.Contains("SENTINEL_POS_AUDIT", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_AI_RULES" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                                   licensed.Contains("SENTINEL_AI", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_ALERTS_SMS" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                                     licensed.Contains("SENTINEL_INCIDENTS", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_SHOP_ANALYTICS" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                                         licensed.Contains("SENTINEL_AI", StringComparer.OrdinalIgnoreCase) ||
                                         licensed.Contains("SENTINEL_CAMERAS", StringComparer.OrdinalIgnoreCase),
            "SENTINEL_POS_AUDIT" => (!hasGranularSentinel && licensed.Contains("SENTINEL", StringComparer.OrdinalIgnoreCase)) ||
                                    licensed.Contains("SENTINEL_SECURITY", StringComparer.OrdinalIgnoreCase) ||
                                    licensed.Contains("SENTINEL_INCIDENTS", StringComparer.OrdinalIgnoreCase),

            _ => false
        };
    }

    /// <summary>
    /// Keys with no module (SYS_, TENANT_ and unknown keys) are allowed even when activeAppModules
    /// is null or empty. Every other key is allowed only as IsModuleLicensed decides. Example:
    /// "ERP_INV_PRODUCT" gives module INVENTORY, which is licensed under ["ERP"] but not under
    /// ["ERP", "ERP_SALES"].
    /// </summary>
    public static bool IsPermissionLicensed(string permissionKey, IEnumerable<string>? activeAppModules)
    {
        var module = GetModuleFromPermissionKey(permissionKey);
        if (string.IsNullOrEmpty(module)) return true;
        return IsModuleLicensed(module, activeAppModules);
    }

    /// <summary>
    /// Turns a category name, such as one from GetCategorizedPermissions or
    /// GetCategoryForPermissionKey, into a module code, ignoring case and surrounding spaces. The
    /// System, Shared and Tenant categories return null. ERP and CRM categories map to the same
    /// codes GetModuleFromPermissionKey gives, and CM and Sentinel categories give only their
    /// umbrella codes. Anything else yields its second dot-separated segment, or the whole
    /// upper-cased name when there is no dot.
    /// </summary>
    public static string? GetModuleFromCategory(string categoryKey)
    {
        // Blank input returns null, the same answer as the System category.
        if (string.IsNullOrWhiteSpace(categoryKey)) return null;
        // Upper-casing once lets every arm below use exact ordinal comparisons.
        var normalized = categoryKey.Trim().ToUpperInvariant();

        // Arms are tried in order. The ERP.PRODUCTION prefix rule comes first, and exact "ERP"
        // gives the umbrella code. Other ERP.* names that are not listed, such as "ERP.OTHER",
        // fall through to the last arm and become "OTHER". Likewise "A.B.C" gives "B", and "FOO."
        // gives an empty string rather than null.
        return normalized switch
        {
            "SYSTEM" or "SHARED" or "TENANT" => null,
            _ when normalized.StartsWith("ERP.PRODUCTION", StringComparison.Ordinal) => "PRODUCTION",
            "ERP" => "ERP",
            _ when normalized.StartsWith("ERP.INVENTORY", StringComparison.Ordinal) => "INVENTORY",
            _ when normalized.StartsWith("ERP.SALES", StringComparison.Ordinal) => "SALES",
            _ when normalized.StartsWith("ERP.PURCHASES", StringComparison.Ordinal) => "PURCHASES",
            _ when normalized.StartsWith("ERP.FINANCE", StringComparison.Ordinal) => "FINANCE",
            "CRM.PRESALE" => "CRM_PRE",
            "CRM.INVENTORY" => "CRM_INV",
            "CRM.SUPPORT" => "CRM_SUP",
            "CRM.POSTSALE" => "CRM_POST",
            "CRM.MESSAGING" => "CRM_MSG",
            "CRM.AUTOMATION" => "CRM_AUTOMATION",
            "CRM.SETTINGS" => "CRM_SETTINGS",
            _ when normalized == "CRM" || normalized.StartsWith("CRM.", StringComparison.Ordinal) => "CRM",
            _ when normalized == "CM" || normalized.StartsWith("CM.", StringComparison.Ordinal) => "CM",
            _ when normalized == "SENTINEL" || normalized.StartsWith("SENTINEL.", StringComparison.Ordinal) => "SENTINEL",
            _ => normalized.Contains('.', StringComparison.Ordinal) ? normalized.Split('.')[1] : normalized
        };
    }

    /// <summary>
    /// Spanish labels for whole permission keys, looked up case-insensitively before the action
    /// table. It also holds keys that have no matching constant, such as SYS_IMPERSONATE and
    /// TENANT_MANAGEMENT. The collection initializer calls Add, so repeating a key in any casing
    /// would throw while the class initializes and make every member of Permissions unusable.
    /// </summary>
    private static readonly Dictionary<string, string> KeyFriendlyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        { "SYS_USER", "Usuarios" },
        { "SYS_ROLE", "Roles de Usuario" },
        { "SYS_AUDITLOG", "Auditoría de Logs" },
        { "SYS_REPORT", "Reportes del Sistema" },
        { "SYS_CLOUD", "Configuración Nube" },
        { "SYS_BACKUP", "Copias de Seguridad" },
        { "SYS_ERRORLOG", "Registro de Errores" },
        { "SYS_CITY", "Ciudades" },
        { "SYS_STATE", "Provincias/Estados" },
        { "SYS_STORAGE", "Almacenamiento de Archivos" },
        { "SYS_DOCUMENT_TYPE", "Tipos de Documento" },
        { "SYS_IVA", "Configuración de IVA" },
        { "SYS_DASHBOARD", "Tableros (Dashboards)" },
        { "SYS_AI", "Motor de IA" },
        { "SYS_REPORTS", "Reportes" },
        { "SYS_COMPANY", "Datos de Empresa" },
        { "SYS_CLIENT", "Clientes" },
        { "ERP_INV_PRODUCT", "Productos" },
        { "ERP_INV_CATEGORY", "Categorías" },
        { "ERP_INV_MARK", "Marcas" },
        { "ERP_INV_UNIT", "Unidades de Medida" },
        { "ERP_INV_WAREHOUSE", "Depósitos/Almacenes" },
        { "ERP_INV_BATCH", "Lotes de Stock" },
        { "ERP_INV_SERIAL", "Números de Serie" },
        { "ERP_INV_TRANSFER", "Transferencias de Stock" },
        { "ERP_INV_EXPIRATION", "Vencimientos de Productos" },
        { "ERP_INV_ADJUSTMENT", "Ajustes de Stock" },
        { "ERP_INV_MOV_LOG", "Logs de Movimientos de Stock" },
        { "ERP_INV_PHYSICAL_INV", "Inventario Físico" },
        { "ERP_INV_PRODUCT_PRICE", "Precios de Productos" },
        { "ERP_INV_PRICE_LIST", "Listas de Precios" },
        { "ERP_INV_PRICE_UPDATE", "Actualización de Precios" },
        { "ERP_INV_SHELF_TAG", "Etiquetas de Góndola" },
        { "ERP_SALES_SALE", "Ventas" },
        { "ERP_SALES_ORDER", "Pedidos de Venta" },
        { "ERP_SALES_DELIVERY_NOTE", "Remitos/Albaranes" },
        { "ERP_SALES_QUOTATION", "Presupuestos de Venta" },
        { "ERP_SALES_REPRINT", "Reimpresión de Comprobantes" },
        { "ERP_SALES_POS", "Puntos de Venta (POS)" },
        { "ERP_SALES_FISCAL_EXPORT", "Exportaciones Fiscales" },
        { "ERP_SALES_CREDIT_NOTE", "Notas de Crédito" },
        { "SYS_PAYMENT_PROV", "Proveedores de Pago" },
        { "ERP_SALES_STORE", "Tienda Online (Store)" },
        { "ERP_PUR_PURCHASE", "Compras" },
        { "ERP_PUR_PROVIDER", "Proveedores" },
        { "ERP_PROD_ORDER", "Órdenes de Producción" },
        { "ERP_PROD_FORMULA", "Fórmulas de Producción" },
        { "ERP_FIN_FINANCE", "Finanzas" },
        { "CRM_PRE_LEAD", "Prospectos (Leads)" },
        { "CRM_PRE_OPPORTUNITY", "Oportunidades" },
        { "CRM_PRE_PIPELINE", "Embudos de Venta" },
        { "CRM_PRE_ACTIVITY", "Actividades" },
        { "CRM_PRE_TASK", "Tareas" },
        { "CRM_PRE_NOTE", "Notas" },
        { "CRM_PRE_COMPANY", "Empresas CRM" },
        { "CRM_PRE_CONTACT", "Contactos" },
        { "CRM_PRE_DEAL", "Negocios" },
        { "CRM_INV_PRODUCT", "Productos CRM" },
        { "CRM_INV_CATEGORY", "Categorías de Venta" },
        { "CRM_INV_MARK", "Marcas de Venta" },
        { "CRM_INV_UNIT", "Unidades de Medida" },
        { "CRM_SUP_WORKORDER", "Órdenes de Trabajo" },
        { "CRM_POST_CONTRACT", "Contratos" },
        { "CRM_MSG_CHANNEL", "Canales de Mensajería" },
        { "CRM_MSG_MESSAGE", "Mensajes" },
        { "CRM_MSG_TEMPLATE", "Plantillas de Mensajes" },
        { "CRM_AUTO_RULE", "Reglas de Automatización" },
        { "CRM_SYS_CUSTOMFIELD", "Campos Personalizados" },
        { "CRM_SYS_TAG", "Etiquetas (Tags)" },
        { "TENANT_IMPERSONATE", "Suplantar Identidad" },
        { "TENANT_MGMT", "Gestión de Tenant" },
        { "TENANT_MODULES", "Módulos de Aplicación" },
        { "TENANT_BILLING", "Facturación y Suscripciones" },
        { "TENANT_APP", "Aplicaciones" },
        { "TENANT_USER", "Usuarios de Tenant" },
        { "TENANT_ROLE", "Roles de Tenant" },
        { "TENANT_COMPANY", "Empresas de Tenant" },
        { "TENANT_CLOUD", "Cloud de Tenant" },
        { "TENANT_BACKUP", "Backups de Tenant" },
        { "TENANT_LOG", "Auditoría de Tenant" },
        { "SYS_IMPERSONATE", "Impersonación (Sistema)" },
        { "TENANT_MANAGEMENT", "Gestión de Tenant" },
        { "CM_STUDIO", "Social Studio" },
        { "CM_DRAFTS", "Borradores y Publicaciones" },
        { "CM_SLOTS", "Cuentas y Slots" },
        { "CM_INBOX", "Bandeja de Entrada" },
        { "CM_BRAND_PROFILE", "Perfil de Marca" },
        { "CM_IDEAS", "Banco de Ideas" },
        { "CM_ANALYTICS", "Métricas y Análisis" },
        { "CM_SECURITY", "Seguridad y Equipo (CM)" },
        { "SENTINEL_CAMERAS", "Cámaras y Dispositivos" },
        { "SENTINEL_VMS", "Monitor VMS y Streaming" },
        { "SENTINEL_INCIDENTS", "Gestión de Incidentes" },
        { "SENTINEL_AI", "IA y Analíticas de Video" },
        { "SENTINEL_SECURITY", "Seguridad y Accesos Sentinel" }
    };

    /// <summary>
    /// Second-choice labels keyed by the action text the caller passes to GetFriendlyName. Lookups
    /// here also ignore case, and a repeated key would again break class initialization. A key with
    /// no KeyFriendlyNames entry, such as ERP_PROD_BOM, is labelled from this table only when its
    /// action matches one of these entries.
    /// </summary>
    private static readonly Dictionary<string, string> ActionFriendlyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        { "USER", "Usuarios" },
        { "ROLE", "Roles" },
        { "AUDITLOG", "Logs de Auditoría" },
        { "REPORT", "Reportes" },
        { "CLOUD", "Cloud" },
        { "BACKUP", "Copias de Seguridad" },
        { "ERRORLOG", "Logs de Errores" },
        { "CITY", "Ciudades" },
        { "STATE", "Provincias/Estados" },
        { "STORAGE", "Almacenamiento" },
        { "TYPE", "Tipos de Documento" },
        { "IVA", "IVA" },
        { "COMPANY", "Empresa" },
        { "CLIENT", "Clientes" },
        { "PROV", "Proveedores de Pago" },
        { "PRODUCT", "Productos" },
        { "CATEGORY", "Categorías" },
        { "MARK", "Marcas" },
        { "UNIT", "Unidades" },
        { "WAREHOUSE", "Depósitos" },
        { "BATCH", "Lotes" },
        { "SERIAL", "Números de Serie" },
        { "TRANSFER", "Transferencias" },
        { "EXPIRATION", "Vencimientos" },
        { "ADJUSTMENT", "Ajustes de Stock" },
        { "MOV_LOG", "Logs de Movimientos" },
        { "PHYSICAL_INV", "Inventario Físico" },
        { "PRODUCT_PRICE", "Precios de Productos" },
        { "PRICE_LIST", "Listas de Precios" },
        { "PRICE_UPDATE", "Actualización de Precios" },
        { "SHELF_TAG", "Etiquetas de Góndola" },
        { "SALE", "Ventas" },
        { "ORDER", "Pedidos" },
        { "DELIVERY_NOTE", "Remitos" },
        { "QUOTATION", "Presupuestos" },
        { "REPRINT", "Reimpresión" },
        { "POS", "Puntos de Venta (POS)" },
        { "STORE", "Tienda Online (Store)" },
        { "PURCHASE", "Compras" },
        { "PROVIDER", "Proveedores" },
        { "PROD_ORDER", "Órdenes de Producción" },
        { "FORMULA", "Fórmulas" },
        { "FINANCE", "Finanzas" },
        { "LEAD", "Prospectos (Leads)" },
        { "OPPORTUNITY", "Oportunidades" },
        { "PIPELINE", "Embudos" },
        { "ACTIVITY", "Actividades" },
        { "TASK", "Tareas" },
        { "NOTE", "Notas" },
        { "CONTACT", "Contactos" },
        { "DEAL", "Negocios" },
        { "PAYMENT", "Pagos" },
        { "WORKORDER", "Órdenes de Trabajo" },
        { "CONTRACT", "Contratos" },
        { "CHANNEL", "Canales" },
        { "CONV", "Conversaciones" },
        { "MESSAGE", "Mensajes" },
        { "TEMPLATE", "Plantillas" },
        { "CHATBOT", "Chatbots" },
        { "RULE", "Reglas" },
        { "DASHBOARD", "Tableros (Dashboards)" },
        { "AI", "Motor de IA" },
        { "NICHEPROFILE", "Perfiles de Nicho" },
        { "CUSTOMFIELD", "Campos Personalizados" },
        { "TAG", "Etiquetas (Tags)" },
        { "REPORTS", "Reportes" },
        { "IMPERSONATE", "Suplantar Identidad" },
        { "MGMT", "Gestión" },
        { "MODULES", "Módulos" },
        { "BILLING", "Facturación y Suscripciones" },
        { "APP", "Aplicación" },
        { "LOG", "Auditoría / Logs" },
        { "GEO", "Geografía" }
    };

    /// <summary>
    /// Picks a display label in three steps: the full key in KeyFriendlyNames, then the action in
    /// ActionFriendlyNames, then a label built from the action itself. Dictionary lookups reject
    /// null, so a null permissionKey throws, and a null action throws once the first lookup misses.
    /// </summary>
    public static string GetFriendlyName(string permissionKey, string action)
    {
        if (KeyFriendlyNames.TryGetValue(permissionKey, out var friendlyName))
            return friendlyName;
        if (ActionFriendlyNames.TryGetValue(action, out var actionName))
            return actionName;
        // The fallback lower-cases the action, then replaces each underscore followed by a word
        // character with a space and that character in upper case. Example: "WORK_CENTER" becomes
        // "work_center", then "work Center", and after the capitalization below "Work Center";
        // "BOM" becomes "Bom".
        string cleaned = Regex.Replace(action.ToLower(CultureInfo.InvariantCulture), @"_(\w)", m => " " + (m.Groups[1].Value.ToUpper(CultureInfo.InvariantCulture)));
        // An empty action produces an empty result here, and returning early also keeps the
        // indexing below from failing.
        if (string.IsNullOrEmpty(cleaned)) return action;
        // cleaned[1..] is everything after the first character, so a one-letter action such as "x"
        // gives "X".
        return char.ToUpper(cleaned[0], CultureInfo.InvariantCulture) + cleaned[1..];
    }
}
