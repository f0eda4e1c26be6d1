/*
 * Bundles a company's ERP settings with its store, shipping and appearance settings. Each section
 * starts as a new empty object, so a fresh response has no null section.
 */
using Syrilix.ERP.Models.Admin.ErpCompanySetting;
using Syrilix.ERP.Models.Store.StoreSetting;
using Syrilix.ERP.Models.Store.StoreShippingConfig;
using Syrilix.ERP.Models.Store.StoreAppearance;

namespace Syrilix.ERP.Models.Admin.Company;

public class GetCompanyErpSettingsResponse
{
    public Guid CompanyId { get; set; }
    public GetErpCompanySettingResponse ErpSetting { get; set; } = new();
    public GetStoreSettingResponse StoreSetting { get; set; } = new();
    public GetStoreShippingConfigResponse StoreShipping { get; set; } = new();
    public GetStoreAppearanceResponse StoreAppearance { get; set; } = new();
}
