using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Production.PastryOrder;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service contract for Pastry Orders Administration.
/// </summary>
public interface IPastryOrderService
{
    /// <summary>
    /// Searches paginated pastry orders.
    /// </summary>
    /// <param name="request">Search parameters.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Paginated list of orders.</returns>
    Task<ServiceResponse<PagedResult<PastryOrderSummaryDto>>> SearchPastryOrdersAsync(
        SearchPastryOrderRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Gets pastry order details.
    /// </summary>
    /// <param name="id">Order ID.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Order details response.</returns>
    Task<ServiceResponse<GetPastryOrderResponse>> GetPastryOrderAsync(
        Guid id,
        CancellationToken ct = default);

    /// <summary>
    /// Creates a new pastry order.
    /// </summary>
    /// <param name="request">Order details.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Response containing newly created order ID.</returns>
    Task<ServiceResponse<Guid>> CreateAsync(CreatePastryOrderRequest request, CancellationToken ct = default);

    /// <summary>
    /// Updates pastry order status.
    /// </summary>
    /// <param name="request">Details containing ID and new status.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Bool indicating success.</returns>
    Task<ServiceResponse<bool>> UpdateStatusAsync(UpdatePastryOrderStatusRequest request, CancellationToken ct = default);

    /// <summary>
    /// Links an actual sale to a completed pastry order.
    /// </summary>
    /// <param name="request">Details containing ID and Sale ID.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>Bool indicating success.</returns>
    Task<ServiceResponse<bool>> CompleteAsync(CompletePastryOrderRequest request, CancellationToken ct = default);
}
