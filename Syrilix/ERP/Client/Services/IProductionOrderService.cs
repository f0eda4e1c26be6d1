/*
 * Declares the client contract for production orders: search, fetch by id, creation, status change
 * and completion of an order, and starting and completing its individual operations. Each call
 * returns a ServiceResponse and accepts an optional cancellation token.
 */
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Threading;

namespace Syrilix.ERP.Client.Services;

public interface IProductionOrderService
{
    Task<ServiceResponse<PagedResult<ProductionOrderSummaryDto>>> SearchProductionOrdersAsync(SearchProductionOrderRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetProductionOrderResponse>> GetProductionOrderAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<CreateProductionOrderResponse>> CreateAsync(CreateProductionOrderRequest request, CancellationToken ct = default);
    /// <summary>
    /// The status change has no separate id parameter, so the order being changed is identified
    /// only inside the request.
    /// </summary>
    Task<ServiceResponse<UpdateProductionOrderStatusResponse>> UpdateStatusAsync(UpdateProductionOrderStatusRequest request, CancellationToken ct = default);
    Task<ServiceResponse<CompleteProductionOrderResponse>> CompleteAsync(CompleteProductionOrderRequest request, CancellationToken ct = default);
    /// <summary>
    /// Starting and completing an operation both return ProductionOrderOperationResultResponse.
    /// </summary>
    Task<ServiceResponse<ProductionOrderOperationResultResponse>> StartOperationAsync(StartProductionOrderOperationRequest request, CancellationToken ct = default);
    Task<ServiceResponse<ProductionOrderOperationResultResponse>> CompleteOperationAsync(CompleteProductionOrderOperationRequest request, CancellationToken ct = default);
}
