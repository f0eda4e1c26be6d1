/*
 * Promotion CRUD client that routes every call through the inherited HTTP helpers under the
 * Promotions base path. SaveAsync decides between create and update from the request itself, so
 * callers use one method for both.
 */
using Syrilix.ERP.Models.Admin.Promotion;
using Syrilix.Shared.Models;


namespace Syrilix.ERP.Client.Services.Admin
{
    public class PromotionService : BaseApiService, IPromotionService
    {
        private const string BaseUrl = "Promotions";

        public PromotionService(HttpClient httpClient, IAuthStateService authStateService)
            : base(httpClient, authStateService)
        {
        }

        public async Task<ServiceResponse<PagedResult<PromotionItem>>> SearchPromotionsAsync(SearchPromotionRequest request, CancellationToken ct = default)
        {
            return await QueryAsync<PagedResult<PromotionItem>>($"{BaseUrl}/search", request, ct);
        }

        /// <summary>
        /// The explicit type argument binds this call to the inherited generic GetAsync helper
        /// rather than recursing into this method. DeleteAsync below relies on the same rule.
        /// </summary>
        public async Task<ServiceResponse<GetPromotionResponse>> GetAsync(Guid id, CancellationToken ct = default)
        {
            return await GetAsync<GetPromotionResponse>($"{BaseUrl}/{id}", ct);
        }

        public async Task<ServiceResponse<SavePromotionResponse>> SaveAsync(SavePromotionRequest request, CancellationToken ct = default)
        {
            // A missing or Guid.Empty PromotionId marks a new promotion, which is posted to
            // Promotions. Any other id is put to Promotions/{id}.
            if (!request.PromotionId.HasValue || request.PromotionId == Guid.Empty)
            {
                return await PostAsync<SavePromotionResponse>(BaseUrl, request, ct);
            }

            return await PutAsync<SavePromotionResponse>($"{BaseUrl}/{request.PromotionId}", request, ct);
        }

        public async Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<bool>($"{BaseUrl}/{id}", ct);
        }
    }
}
