/*
 * Names by ID the company that a delete targets.
 */
using System;

namespace Syrilix.ERP.Models.Admin.Company;

public class DeleteCompanyRequest
{
    public Guid CompanyId { get; set; }
}
