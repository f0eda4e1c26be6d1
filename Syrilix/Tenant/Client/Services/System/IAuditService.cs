/*
 * Client contract for a paged audit-trail search and for listing entity type names, both returned
 * inside ServiceResponse.
 */
using Syrilix.Shared.Models;
using Syrilix.Admin.Models.Audit;
using AuditItem = Syrilix.ERP.Models.Audit.AuditItem;

namespace Syrilix.Tenant.Client.Services.System;

public interface IAuditService
{
    Task<ServiceResponse<PagedResult<AuditItem>>> SearchAuditAsync(GetAuditTrailRequest request, CancellationToken ct = default);
    Task<ServiceResponse<List<string>>> GetEntityTypesAsync(CancellationToken ct = default);
}
