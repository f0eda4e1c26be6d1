/*
 * Contract that BatchService implements for the batch endpoints, with every result wrapped in
 * ServiceResponse.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
    public interface IBatchService
    {
        Task<ServiceResponse<PagedResult<BatchSummaryItem>>> SearchBatchesAsync(SearchBatchRequest request, CancellationToken ct = default);
        Task<ServiceResponse<GetBatchResponse>> GetBatchAsync(Guid id, CancellationToken ct = default);
        Task<ServiceResponse<SaveBatchResponse>> CreateAsync(SaveBatchRequest request, CancellationToken ct = default);
        Task<ServiceResponse<SaveBatchResponse>> UpdateAsync(Guid id, SaveBatchRequest request, CancellationToken ct = default);
        /// <summary>
        /// Deletion yields an untyped object payload rather than a dedicated response type.
        /// </summary>
        Task<ServiceResponse<object>> DeleteAsync(Guid id, CancellationToken ct = default);
        /// <summary>
        /// The default of 30 days declared here is the one applied to calls made through this
        /// interface, whatever the implementing class declares.
        /// </summary>
        Task<ServiceResponse<List<BatchSummaryItem>>> GetExpiringBatchesAsync(int days = 30, CancellationToken ct = default);
        Task<ServiceResponse<List<BatchSummaryItem>>> GetBatchesByProductAsync(Guid productId, CancellationToken ct = default);
    }
}
