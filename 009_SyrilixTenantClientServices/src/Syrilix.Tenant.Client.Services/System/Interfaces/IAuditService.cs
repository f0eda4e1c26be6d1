using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Audit;

namespace Syrilix.Tenant.Client.Services.System;

public interface IAuditService
{
    Task<ServiceResponse<PagedResult<AuditItem>>> SearchAuditAsync(GetAuditTrailRequest request, CancellationToken ct = default);
    Task<ServiceResponse<List<string>>> GetEntityTypesAsync(CancellationToken ct = default);
}
