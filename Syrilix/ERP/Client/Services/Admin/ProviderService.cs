/*
 * Provider client that maps search, lookup, read, create, update and delete onto providers routes
 * through the inherited HTTP helpers, with no offline or caching path. The debt total is the only
 * composed URL: its optional activity filter becomes a query string. Delete returns a typed
 * DeleteProviderResponse rather than a plain flag.
 */
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.Shared.Models;


namespace Syrilix.ERP.Client.Services.Admin
{
    public class ProviderService : BaseApiService, IProviderService
    {
        public ProviderService(HttpClient httpClient, IAuthStateService authStateService)
            : base(httpClient, authStateService)
        {
        }

        public async Task<ServiceResponse<PagedResult<ProviderItem>>> SearchProvidersAsync(SearchProviderRequest request, CancellationToken ct = default)
        {
            return await QueryAsync<PagedResult<ProviderItem>>("providers/search", request, ct);
        }

        public async Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetProviderLookupAsync(LookupRequest rq, CancellationToken ct = default)
        {
            // Lookup takes the general LookupRequest rather than the provider search request used
            // by SearchProvidersAsync.
            return await QueryAsync<IReadOnlyList<LookupItemDTO>>("providers/lookup", rq, ct);
        }

        public async Task<ServiceResponse<GetProviderResponse>> GetProviderAsync(Guid id, CancellationToken ct = default)
        {
            return await GetAsync<GetProviderResponse>($"providers/{id}", ct);
        }

        public async Task<ServiceResponse<SaveProviderResponse>> CreateProviderAsync(SaveProviderRequest request, CancellationToken ct = default)
        {
            return await PostAsync<SaveProviderResponse>("providers", request, ct);
        }

        public async Task<ServiceResponse<SaveProviderResponse>> UpdateProviderAsync(Guid id, SaveProviderRequest request, CancellationToken ct = default)
        {
            return await PutAsync<SaveProviderResponse>($"providers/{id}", request, ct);
        }

        public async Task<ServiceResponse<DeleteProviderResponse>> DeleteProviderAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<DeleteProviderResponse>($"providers/{id}", ct);
        }

        public async Task<ServiceResponse<decimal>> GetTotalDebtAsync(bool? active = null, CancellationToken ct = default)
        {
            // bool.ToString yields True or False, so the value is lowercased to give active=true
            // or active=false. A null filter sends the bare total-debt route with no query.
            var url = active.HasValue ? $"providers/total-debt?active={active.Value.ToString().ToLowerInvariant()}" : "providers/total-debt";
            return await GetAsync<decimal>(url, ct);
        }
    }
}
