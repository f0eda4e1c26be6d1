/*
 * Client contract for paged audit trail searches filtered by a GetAuditTrailRequest.
 */
using Syrilix.ERP.Models.Audit;
using Syrilix.Shared.Models;


namespace Syrilix.ERP.Client.Services
{
    public interface IAuditService
    {
        Task<ServiceResponse<PagedResult<AuditItem>>> SearchAuditAsync(GetAuditTrailRequest request, CancellationToken ct = default);
    }
}
