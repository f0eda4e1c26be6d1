/*
 * Names the company whose store appearance is requested; CompanyId is optional.
 */
namespace Syrilix.ERP.Models.Store.StoreAppearance;

public class GetStoreAppearanceRequest
{
    public Guid? CompanyId { get; set; }
}
