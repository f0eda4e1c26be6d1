/*
 * Asks for a company's ERP settings by an optional company ID.
 */
namespace Syrilix.ERP.Models.Admin.ErpCompanySetting;

public class GetErpCompanySettingRequest
{
    public Guid? CompanyId { get; set; }
}
