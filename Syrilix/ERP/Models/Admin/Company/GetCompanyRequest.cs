/*
 * Asks for one company's details; CompanyId is nullable and may be omitted.
 */
namespace Syrilix.ERP.Models.Admin.Company;

public class GetCompanyRequest
{
    public Guid? CompanyId { get; set; }
}
