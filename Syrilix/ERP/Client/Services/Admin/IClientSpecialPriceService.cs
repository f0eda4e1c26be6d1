/*
 * Declares the client-side contract for special prices granted to clients: paged search, fetch by
 * id, create, update and delete, each wrapped in a ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.ClientSpecialPrice;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    public interface IClientSpecialPriceService
    {
        /// <summary>
        /// Search yields summary DTOs, so the full record needs GetSpecialPriceAsync.
        /// </summary>
        Task<ServiceResponse<PagedResult<ClientSpecialPriceSummaryDto>>> SearchSpecialPricesAsync(SearchClientSpecialPriceRequest request, CancellationToken ct = default);
        Task<ServiceResponse<GetClientSpecialPriceResponse>> GetSpecialPriceAsync(Guid id, CancellationToken ct = default);
        Task<ServiceResponse<SaveClientSpecialPriceResponse>> CreateSpecialPriceAsync(SaveClientSpecialPriceRequest request, CancellationToken ct = default);
        Task<ServiceResponse<SaveClientSpecialPriceResponse>> UpdateSpecialPriceAsync(Guid id, SaveClientSpecialPriceRequest request, CancellationToken ct = default);
        /// <summary>
        /// Delete returns a dedicated response type rather than an untyped object.
        /// </summary>
        Task<ServiceResponse<DeleteClientSpecialPriceResponse>> DeleteSpecialPriceAsync(Guid id, CancellationToken ct = default);
    }
}
