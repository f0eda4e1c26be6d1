/*
 * Thin wrapper over the base API helpers for client special prices. Search, get, create, update
 * and delete each map to a route under "ClientSpecialPrice", with the id appended for
 * single-record calls. It keeps no state and has no offline handling. Results and errors come back
 * as whatever ServiceResponse the base helpers build.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Admin.ClientSpecialPrice;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    public class ClientSpecialPriceService : BaseApiService, IClientSpecialPriceService
    {
        public ClientSpecialPriceService(HttpClient httpClient, IAuthStateService authStateService)
            : base(httpClient, authStateService)
        {
        }

        /// <summary>
        /// The request object is handed to QueryAsync rather than turned into a query string here,
        /// so its filter and paging fields are sent in whatever form that helper encodes them.
        /// </summary>
        public async Task<ServiceResponse<PagedResult<ClientSpecialPriceSummaryDto>>> SearchSpecialPricesAsync(SearchClientSpecialPriceRequest request, CancellationToken ct = default)
        {
            return await QueryAsync<PagedResult<ClientSpecialPriceSummaryDto>>("ClientSpecialPrice/search", request, ct);
        }

        public async Task<ServiceResponse<GetClientSpecialPriceResponse>> GetSpecialPriceAsync(Guid id, CancellationToken ct = default)
        {
            return await GetAsync<GetClientSpecialPriceResponse>($"ClientSpecialPrice/{id}", ct);
        }

        public async Task<ServiceResponse<SaveClientSpecialPriceResponse>> CreateSpecialPriceAsync(SaveClientSpecialPriceRequest request, CancellationToken ct = default)
        {
            return await PostAsync<SaveClientSpecialPriceResponse>("ClientSpecialPrice", request, ct);
        }

        public async Task<ServiceResponse<SaveClientSpecialPriceResponse>> UpdateSpecialPriceAsync(Guid id, SaveClientSpecialPriceRequest request, CancellationToken ct = default)
        {
            return await PutAsync<SaveClientSpecialPriceResponse>($"ClientSpecialPrice/{id}", request, ct);
        }

        /// <summary>
        /// Unlike MarkService, deletion here returns a typed DeleteClientSpecialPriceResponse.
        /// </summary>
        public async Task<ServiceResponse<DeleteClientSpecialPriceResponse>> DeleteSpecialPriceAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<DeleteClientSpecialPriceResponse>($"ClientSpecialPrice/{id}", ct);
        }
    }
}
