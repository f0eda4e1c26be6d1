/*
 * Turns production-order actions into HTTP calls through the inherited BaseApiService helpers,
 * whose HttpClient and auth state come in through the constructor. Each method sends one request
 * object or id to a fixed relative route and returns the server reply wrapped in ServiceResponse.
 * Searches go through QueryAsync, a single order is read with GetAsync, and creation, status
 * changes, completion and the start and completion of single operations are posts to separate
 * routes. The class keeps no state of its own, so the order of calls is set by the caller.
 */
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.Shared.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services
{
    public class ProductionOrderService : BaseApiService, IProductionOrderService
    {
        public ProductionOrderService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
        {
        }

        /// <summary>
        /// The filter object is handed whole to QueryAsync instead of being encoded into the route,
        /// and the paged result comes back as one PagedResult.
        /// </summary>
        public async Task<ServiceResponse<PagedResult<ProductionOrderSummaryDto>>> SearchProductionOrdersAsync(SearchProductionOrderRequest request, CancellationToken ct = default)
        {
            return await QueryAsync<PagedResult<ProductionOrderSummaryDto>>("productionorder/search", request, ct);
        }

        /// <summary>
        /// The Guid is interpolated with its default format, hex digits in hyphenated groups, so
        /// the route is productionorder/ followed by that text.
        /// </summary>
        public async Task<ServiceResponse<GetProductionOrderResponse>> GetProductionOrderAsync(Guid id, CancellationToken ct = default)
        {
            return await GetAsync<GetProductionOrderResponse>($"productionorder/{id}", ct);
        }

        public async Task<ServiceResponse<CreateProductionOrderResponse>> CreateAsync(CreateProductionOrderRequest request, CancellationToken ct = default)
        {
            return await PostAsync<CreateProductionOrderResponse>("productionorder", request, ct);
        }

        /// <summary>
        /// Status changes have their own route, separate from creation, so a plain status update
        /// does not resend the whole order.
        /// </summary>
        public async Task<ServiceResponse<UpdateProductionOrderStatusResponse>> UpdateStatusAsync(UpdateProductionOrderStatusRequest request, CancellationToken ct = default)
        {
            return await PostAsync<UpdateProductionOrderStatusResponse>("productionorder/status", request, ct);
        }

        public async Task<ServiceResponse<CompleteProductionOrderResponse>> CompleteAsync(CompleteProductionOrderRequest request, CancellationToken ct = default)
        {
            return await PostAsync<CompleteProductionOrderResponse>("productionorder/complete", request, ct);
        }

        /// <summary>
        /// Starting and completing an operation return the same response type, so callers can
        /// handle both results with one code path.
        /// </summary>
        public async Task<ServiceResponse<ProductionOrderOperationResultResponse>> StartOperationAsync(StartProductionOrderOperationRequest request, CancellationToken ct = default)
        {
            return await PostAsync<ProductionOrderOperationResultResponse>("productionorder/operations/start", request, ct);
        }

        public async Task<ServiceResponse<ProductionOrderOperationResultResponse>> CompleteOperationAsync(CompleteProductionOrderOperationRequest request, CancellationToken ct = default)
        {
            return await PostAsync<ProductionOrderOperationResultResponse>("productionorder/operations/complete", request, ct);
        }
    }
}
