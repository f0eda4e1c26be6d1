/*
 * Declares the client-side contract for mark administration: paged search, lookup list, fetch,
 * create, update and delete. Every call wraps its result in a ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.Mark;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin;

public interface IMarkService
{
    Task<ServiceResponse<PagedResult<MarkItem>>> SearchMarksAsync(SearchMarkRequest request, CancellationToken ct = default);
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetMarkLookupAsync(LookupRequest rq, CancellationToken ct = default);
    Task<ServiceResponse<GetMarkResponse>> GetMarkAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveMarkResponse>> CreateMarkAsync(SaveMarkRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveMarkResponse>> UpdateMarkAsync(Guid id, SaveMarkRequest request, CancellationToken ct = default);
    /// <summary>
    /// Delete is keyed by id, and its payload is typed only as object.
    /// </summary>
    Task<ServiceResponse<object>> DeleteMarkAsync(Guid id, CancellationToken ct = default);
}
