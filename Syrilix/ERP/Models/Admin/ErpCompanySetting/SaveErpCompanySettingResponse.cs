/*
 * Confirms a settings save for a company; Saved defaults to true.
 */
namespace Syrilix.ERP.Models.Admin.ErpCompanySetting;

public class SaveErpCompanySettingResponse
{
    public Guid CompanyId { get; set; }
    public bool Saved { get; set; } = true;
}
