/*
 * Returns the company id and a Saved flag that defaults to true.
 */
namespace Syrilix.ERP.Models.Store.StoreSetting;

public class SaveStoreSettingResponse
{
    public Guid CompanyId { get; set; }
    public bool Saved { get; set; } = true;
}
