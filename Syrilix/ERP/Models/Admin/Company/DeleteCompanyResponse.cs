/*
 * Returns the deleted entity's ID and its row version afterwards.
 */
using System;

namespace Syrilix.ERP.Models.Admin.Company;

public class DeleteCompanyResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
