/*
 * Asks for a company's combined settings; the company ID may be omitted.
 */
namespace Syrilix.ERP.Models.Admin.Company;

public class GetCompanyErpSettingsRequest
{
    public Guid? CompanyId { get; set; }
}
