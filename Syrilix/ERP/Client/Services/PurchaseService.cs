/*
 * Client wrapper for the purchase endpoints, built on the BaseApiService helpers. Search and
 * summary take the same SearchPurchaseRequest and differ only in route, so one filter object can
 * fill both a result page and its totals. Single purchases are read or deleted by an id placed in
 * the path, saving is a single post of the request, and pending purchases are fetched per
 * provider. Each call returns the server reply inside ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.Shared.Models;
using System.Net.Http.Json;
using Syrilix.ERP.Models.Admin.Company;

namespace Syrilix.ERP.Client.Services
{
    public class PurchaseService : BaseApiService, IPurchaseService
    {
        public PurchaseService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
        {
        }

        public async Task<ServiceResponse<PagedResult<PurchaseSummaryDto>>> SearchPurchasesAsync(SearchPurchaseRequest request, CancellationToken ct = default)
        {
            // Usar QueryAsync para enviar SearchPurchase en Body con método QUERY
            return await QueryAsync<PagedResult<PurchaseSummaryDto>>("purchase/search", request, ct);
        }

        /// <summary>
        /// Takes the same request type as SearchPurchasesAsync, so a page can pass one filter
        /// object to both calls.
        /// </summary>
        public async Task<ServiceResponse<PurchaseFilterSummaryDto>> GetPurchasesSummaryAsync(SearchPurchaseRequest request, CancellationToken ct = default)
        {
            // Usar QueryAsync para enviar SearchPurchase en Body con método QUERY
            return await QueryAsync<PurchaseFilterSummaryDto>("purchase/summary", request, ct);
        }

        public async Task<ServiceResponse<GetPurchaseResponse>> GetPurchaseAsync(Guid id, CancellationToken ct = default)
        {
            return await GetAsync<GetPurchaseResponse>($"purchase/{id}", ct);
        }

        public async Task<ServiceResponse<SavePurchaseResponse>> SavePurchaseAsync(SavePurchaseRequest request, CancellationToken ct = default)
        {
            return await PostAsync<SavePurchaseResponse>("purchase", request, ct);
        }

        /// <summary>
        /// The id goes only in the route, so no request body is sent with the delete.
        /// </summary>
        public async Task<ServiceResponse<DeletePurchaseResponse>> DeletePurchaseAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<DeletePurchaseResponse>($"purchase/{id}", ct);
        }

        /// <summary>
        /// The provider id is part of the path, and the result is a plain List rather than a
        /// PagedResult, so every pending purchase comes back at once.
        /// </summary>
        public async Task<ServiceResponse<List<PurchaseSummaryDto>>> GetPendingPurchasesAsync(Guid providerId, CancellationToken ct = default)
        {
            return await GetAsync<List<PurchaseSummaryDto>>($"purchase/pending/{providerId}", ct);
        }
    }
}
