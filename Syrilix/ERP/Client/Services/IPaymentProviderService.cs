using System;
using System.Threading.Tasks;
using System.Threading;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Admin.PaymentProvider;
using Syrilix.ERP.Models.Security.Authentication;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Provides methods to manage Payment Providers in the client layer.
    /// </summary>
    public interface IPaymentProviderService
    {
        /// <summary>
        /// Searches Payment Providers based on the provided filter criteria.
        /// </summary>
        /// <param name="request">The search filter criteria.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="ServiceResponse{T}"/> containing the paginated search result.</returns>
        Task<ServiceResponse<PagedResult<PaymentProviderSummaryDto>>> SearchPaymentProvidersAsync(
            SearchPaymentProviderRequest request, 
            CancellationToken ct = default);

        /// <summary>
        /// Gets a specific Payment Provider by its unique identifier.
        /// </summary>
        /// <param name="id">The Payment Provider ID.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="ServiceResponse{T}"/> containing the requested Payment Provider's details.</returns>
        Task<ServiceResponse<GetPaymentProviderResponse>> GetPaymentProviderAsync(
            Guid id, 
            CancellationToken ct = default);

        /// <summary>
        /// Saves a Payment Provider (creates a new one or updates an existing one).
        /// </summary>
        /// <param name="request">The Payment Provider data to save.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="ServiceResponse{T}"/> containing the saved entity ID.</returns>
        Task<ServiceResponse<SavePaymentProviderResponse>> SavePaymentProviderAsync(
            SavePaymentProviderRequest request, 
            CancellationToken ct = default);

        /// <summary>
        /// Deletes a Payment Provider by its unique identifier.
        /// </summary>
        /// <param name="id">The Payment Provider ID to delete.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>A <see cref="ServiceResponse{T}"/> containing the deleted entity ID.</returns>
        Task<ServiceResponse<DeletePaymentProviderResponse>> DeletePaymentProviderAsync(
            Guid id, 
            CancellationToken ct = default);
    }
}
