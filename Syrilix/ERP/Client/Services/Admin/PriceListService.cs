/*
 * Client for price lists and their items under the "PriceList" route. The save methods choose
 * between create and update from the request's id. A null or empty Guid goes through PostAsync to
 * the collection, and any other id goes through PutAsync to that record. Item calls nest under the
 * owning list as "PriceList/{priceListId}/items", so every item operation needs the parent list
 * id.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    public class PriceListService : BaseApiService, IPriceListService
    {
        private const string BaseUrl = "PriceList";

        public PriceListService(HttpClient httpClient, IAuthStateService authStateService)
            : base(httpClient, authStateService)
        {
        }

        public async Task<ServiceResponse<PagedResult<PriceListSummaryDto>>> SearchPriceListsAsync(SearchPriceListRequest request, CancellationToken ct = default)
        {
            // The search path is written out literally rather than built from BaseUrl, so changing
            // BaseUrl does not move it.
            return await QueryAsync<PagedResult<PriceListSummaryDto>>("PriceList/search", request, ct);
        }

        /// <summary>
        /// This method shares its name with the base generic helper. The call below supplies a type
        /// argument, so it binds to the base GetAsync&lt;T&gt; and does not recurse. The same holds
        /// for DeleteAsync.
        /// </summary>
        public async Task<ServiceResponse<GetPriceListResponse>> GetAsync(Guid id, CancellationToken ct = default)
        {
            return await GetAsync<GetPriceListResponse>($"{BaseUrl}/{id}", ct);
        }

        public async Task<ServiceResponse<SavePriceListResponse>> SaveAsync(SavePriceListRequest request, CancellationToken ct = default)
        {
            // Example: a PriceListId of null or Guid.Empty posts to "PriceList", while any other
            // value v is put to "PriceList/v".
            if (request.PriceListId == null || request.PriceListId == Guid.Empty)
            {
                return await PostAsync<SavePriceListResponse>(BaseUrl, request, ct);
            }
            else
            {
                return await PutAsync<SavePriceListResponse>($"{BaseUrl}/{request.PriceListId}", request, ct);
            }
        }

        public async Task<ServiceResponse<DeletePriceListResponse>> DeleteAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<DeletePriceListResponse>($"{BaseUrl}/{id}", ct);
        }

        public async Task<ServiceResponse<PagedResult<PriceListItemDto>>> SearchPriceListItemsAsync(Guid priceListId, SearchPriceListItemRequest request, CancellationToken ct = default)
        {
            return await QueryAsync<PagedResult<PriceListItemDto>>($"{BaseUrl}/{priceListId}/items/search", request, ct);
        }

        public async Task<ServiceResponse<SavePriceListItemResponse>> SaveItemAsync(Guid priceListId, SavePriceListItemRequest request, CancellationToken ct = default)
        {
            // Applies the same create-or-update rule as SaveAsync, keyed on the item's Id within
            // the given list.
            if (request.Id == null || request.Id == Guid.Empty)
            {
                return await PostAsync<SavePriceListItemResponse>($"{BaseUrl}/{priceListId}/items", request, ct);
            }
            else
            {
                return await PutAsync<SavePriceListItemResponse>($"{BaseUrl}/{priceListId}/items/{request.Id}", request, ct);
            }
        }

        public async Task<ServiceResponse<DeletePriceListItemResponse>> DeleteItemAsync(Guid priceListId, Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<DeletePriceListItemResponse>($"{BaseUrl}/{priceListId}/items/{id}", ct);
        }
    }
}
