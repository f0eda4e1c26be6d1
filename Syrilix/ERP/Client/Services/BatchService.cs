using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Servicio para comunicarse con el API de Lotes (Batch)
    /// </summary>
    public class BatchService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IBatchService
    {
        /// <summary>
        /// Busca lotes con el request completo
        /// </summary>
        public async Task<ServiceResponse<PagedResult<BatchSummaryItem>>> SearchBatchesAsync(SearchBatchRequest request, CancellationToken ct = default)
        {
            // Search criteria travel in the request object, not the route, so the path stays
            // fixed.
            return await QueryAsync<PagedResult<BatchSummaryItem>>($"batch/search", request, ct);
        }

        /// <summary>
        /// Obtiene un lote por su ID
        /// </summary>
        public async Task<ServiceResponse<GetBatchResponse>> GetBatchAsync(Guid id, CancellationToken ct = default)
        {
            // A Guid formats without reserved characters, so it can go straight into the path.
            return await GetAsync<GetBatchResponse>($"batch/{id}", ct);
        }

        /// <summary>
        /// Crea un nuevo lote
        /// </summary>
        public async Task<ServiceResponse<SaveBatchResponse>> CreateAsync(SaveBatchRequest request, CancellationToken ct = default)
        {
            return await PostAsync<SaveBatchResponse>($"batch", request, ct);
        }

        /// <summary>
        /// Actualiza un lote existente
        /// </summary>
        public async Task<ServiceResponse<SaveBatchResponse>> UpdateAsync(Guid id, SaveBatchRequest request, CancellationToken ct = default)
        {
            // Same route as GetBatchAsync; the HTTP verb distinguishes reading from updating.
            return await PutAsync<SaveBatchResponse>($"batch/{id}", request, ct);
        }

        /// <summary>
        /// Elimina un lote
        /// </summary>
        public async Task<ServiceResponse<object>> DeleteAsync(Guid id, CancellationToken ct = default)
        {
            // The explicit type argument resolves to the inherited generic DeleteAsync, not this
            // method, so there is no recursion.
            return await DeleteAsync<object>($"batch/{id}", ct);
        }

        /// <summary>
        /// Obtiene los lotes próximos a expirar
        /// </summary>
        public async Task<ServiceResponse<List<BatchSummaryItem>>> GetExpiringBatchesAsync(int days = 30, CancellationToken ct = default)
        {
            // An int needs no URL encoding; zero or negative days are sent to the server
            // unchanged.
            return await GetAsync<List<BatchSummaryItem>>($"batch/expiring?days={days}", ct);
        }

        /// <summary>
        /// Obtiene los lotes de un producto específico
        /// </summary>
        public async Task<ServiceResponse<List<BatchSummaryItem>>> GetBatchesByProductAsync(Guid productId, CancellationToken ct = default)
        {
            return await GetAsync<List<BatchSummaryItem>>($"batch/by-product/{productId}", ct);
        }
    }
}
