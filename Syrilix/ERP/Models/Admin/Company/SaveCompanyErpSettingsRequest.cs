/*
 * Bundles a company id with four nested save requests, one for ERP settings and three for store
 * settings, shipping and appearance, each created empty so none is null by default.
 */
using Syrilix.ERP.Models.Admin.ErpCompanySetting;
using Syrilix.ERP.Models.Store.StoreAppearance;
using Syrilix.ERP.Models.Store.StoreSetting;
using Syrilix.ERP.Models.Store.StoreShippingConfig;

namespace Syrilix.ERP.Models.Admin.Company
{
    public class SaveCompanyErpSettingsRequest
    {
        public Guid CompanyId { get; set; }
        public bool IncludeExtendedStoreSettings { get; set; } = true;
        public SaveErpCompanySettingRequest ErpSetting { get; set; } = new();
        public SaveStoreSettingRequest StoreSetting { get; set; } = new();
        public SaveStoreShippingConfigRequest StoreShipping { get; set; } = new();
        public SaveStoreAppearanceRequest StoreAppearance { get; set; } = new();
    }

    public class SaveCompanyErpSettingsResponse
    {
        public Guid CompanyId { get; set; }
        /// <summary>
        /// Saved starts true, so a response constructed without setting it reports success.
        /// </summary>
        public bool Saved { get; set; } = true;
    }
}
