/*
 * Declares the client contract for cash sessions. It covers opening, querying the active session,
 * closing, recording movements, and paged session search. Two PDF exports return raw bytes.
 */
using Syrilix.ERP.Models.Finance;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Finance;

public interface ICashServiceClient
{
    Task<ServiceResponse<OpenCashSessionResponse>> OpenSessionAsync(OpenCashSessionRequest request, CancellationToken ct = default);
    /// <summary>
    /// The active session is looked up by an int posId, while closures use Guid ids.
    /// </summary>
    Task<ServiceResponse<OpenCashSessionResponse>> GetActiveSessionAsync(int posId, CancellationToken ct = default);
    Task<ServiceResponse<CloseCashSessionResponse>> CloseSessionAsync(CloseCashSessionRequest request, CancellationToken ct = default);
    Task<ServiceResponse<CreateCashMovementResponse>> CreateMovementAsync(CreateCashMovementRequest request, CancellationToken ct = default);
    Task<ServiceResponse<PagedResult<SearchCashSessionsResponse>>> SearchSessionsAsync(SearchCashSessionsRequest request, CancellationToken ct = default);
    /// <summary>
    /// Both PDF calls return a bare byte array, not a ServiceResponse wrapper.
    /// </summary>
    Task<byte[]> GetClosurePdfAsync(Guid closureId, CancellationToken ct = default);
    Task<byte[]> GetClosuresPdfAsync(SearchCashSessionsRequest request, CancellationToken ct = default);
}
