/*
 * Fetches a product's price history over a range of years from the "product-price" route, passing
 * the product id and the year bounds as a query string.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Admin.PriceHistory;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    public class PriceHistoryService : BaseApiService, IPriceHistoryService
    {
        public PriceHistoryService(HttpClient httpClient, IAuthStateService authStateService)
            : base(httpClient, authStateService)
        {
        }

        public async Task<ServiceResponse<GetPriceHistoryResponse>> GetPriceHistoryAsync(GetPriceHistoryRequest request, CancellationToken ct = default)
        {
            // Each value is written in its default string form. If a value is null, it leaves an
            // empty parameter such as "yearTo=".
            var queryString = $"?productId={request.ProductId}&yearFrom={request.YearFrom}&yearTo={request.YearTo}";
            return await GetAsync<GetPriceHistoryResponse>($"product-price{queryString}", ct);
        }
    }
}
