/*
 * Groups one tenant's contract status for each app, and Apps starts as an empty list.
 */
using System.Collections.Generic;

namespace Syrilix.Tenant.Models.Contract;

public class GetTenantContractsMatrixResponse
{
    public Guid TenantId { get; set; }
    public string TenantName { get; set; } = string.Empty;
    public List<GetTenantAppContractStatusResponse> Apps { get; set; } = new();
}
