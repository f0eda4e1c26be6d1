/*
 * Client calls for cash sessions: opening one, reading the active session of a point of sale,
 * closing, recording movements, searching sessions and downloading closure PDFs. Session
 * operations return the inherited helpers' ServiceResponse. The PDF methods return raw bytes or
 * null and report no error detail.
 */
using Syrilix.ERP.Models.Finance;
using System.Net.Http.Json;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Finance;

public class CashServiceClient : BaseApiService, ICashServiceClient
{
    public CashServiceClient(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<OpenCashSessionResponse>> OpenSessionAsync(OpenCashSessionRequest request, CancellationToken ct = default)
    {
        return await PostAsync<OpenCashSessionResponse>("Cash/open", request, ct);
    }

    public async Task<ServiceResponse<OpenCashSessionResponse>> GetActiveSessionAsync(int posId, CancellationToken ct = default)
    {
        // The point-of-sale id is an int in the path, unlike the Guid closure ids below.
        return await GetAsync<OpenCashSessionResponse>($"Cash/active/{posId}", ct);
    }

    public async Task<ServiceResponse<CloseCashSessionResponse>> CloseSessionAsync(CloseCashSessionRequest request, CancellationToken ct = default)
    {
        return await PostAsync<CloseCashSessionResponse>("Cash/close", request, ct);
    }

    public async Task<ServiceResponse<CreateCashMovementResponse>> CreateMovementAsync(CreateCashMovementRequest request, CancellationToken ct = default)
    {
        return await PostAsync<CreateCashMovementResponse>("Cash/movement", request, ct);
    }

    public async Task<ServiceResponse<PagedResult<SearchCashSessionsResponse>>> SearchSessionsAsync(SearchCashSessionsRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<SearchCashSessionsResponse>>("Cash/sessions/search", request, ct);
    }

    public async Task<byte[]?> GetClosurePdfAsync(Guid closureId, CancellationToken ct = default)
    {
        try {
            // This call uses the base class's HttpClient directly instead of a helper, so success
            // is judged here by the status code alone.
            var response = await HttpClient.GetAsync($"Cash/closure/{closureId}/pdf", ct);
            if (response.IsSuccessStatusCode) {
                return await response.Content.ReadAsByteArrayAsync(ct);
            }
            // A non-success status yields null, just as an exception does, so callers cannot tell
            // a missing closure from a network failure.
            return null;
        } catch {
            return null;
        }
    }

    public async Task<byte[]?> GetClosuresPdfAsync(SearchCashSessionsRequest request, CancellationToken ct = default)
    {
        try {
            // This posts the same filter type as SearchSessionsAsync, and any exception becomes
            // null.
            return await PostAndDownloadAsync("Cash/closures/pdf", request, ct);
        } catch {
            return null;
        }
    }
}
