/*
 * Client for pastry production orders, forwarding search, single read, create, status change and
 * completion as one request each to the pastryorder routes. Search passes its request object to
 * QueryAsync, creation returns the new order's Guid, and the status and completion calls return
 * only a bool.
 */
using Syrilix.ERP.Models.Production.PastryOrder;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
public class PastryOrderService : BaseApiService, IPastryOrderService
{
    public PastryOrderService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<PastryOrderSummaryDto>>> SearchPastryOrdersAsync(SearchPastryOrderRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<PastryOrderSummaryDto>>("pastryorder/search", request, ct);
    }

    public async Task<ServiceResponse<GetPastryOrderResponse>> GetPastryOrderAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetPastryOrderResponse>($"pastryorder/{id}", ct);
    }

    public async Task<ServiceResponse<Guid>> CreateAsync(CreatePastryOrderRequest request, CancellationToken ct = default)
    {
        return await PostAsync<Guid>("pastryorder", request, ct);
    }

    /// <summary>
    /// Status changes and completion are separate routes with their own request types. Both are
    /// sent as POST bodies, with no id in the path.
    /// </summary>
    public async Task<ServiceResponse<bool>> UpdateStatusAsync(UpdatePastryOrderStatusRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("pastryorder/status", request, ct);
    }

    public async Task<ServiceResponse<bool>> CompleteAsync(CompletePastryOrderRequest request, CancellationToken ct = default)
    {
        return await PostAsync<bool>("pastryorder/complete", request, ct);
    }
}
}
