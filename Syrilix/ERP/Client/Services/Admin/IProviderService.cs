/*
 * Declares the client contract for providers. It covers paged search, lookup, fetch, create,
 * update, delete with a typed response, and a total debt figure.
 */
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    public interface IProviderService
    {
        Task<ServiceResponse<PagedResult<ProviderItem>>> SearchProvidersAsync(SearchProviderRequest request, CancellationToken ct = default);
        Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetProviderLookupAsync(LookupRequest request, CancellationToken ct = default);
        Task<ServiceResponse<GetProviderResponse>> GetProviderAsync(Guid id, CancellationToken ct = default);
        Task<ServiceResponse<SaveProviderResponse>> CreateProviderAsync(SaveProviderRequest request, CancellationToken ct = default);
        Task<ServiceResponse<SaveProviderResponse>> UpdateProviderAsync(Guid id, SaveProviderRequest request, CancellationToken ct = default);
        Task<ServiceResponse<DeleteProviderResponse>> DeleteProviderAsync(Guid id, CancellationToken ct = default);
        /// <summary>
        /// Returns one decimal total. The active filter defaults to null and is passed as a
        /// nullable flag, so callers can leave it unset.
        /// </summary>
        Task<ServiceResponse<decimal>> GetTotalDebtAsync(bool? active = null, CancellationToken ct = default);
    }
}
