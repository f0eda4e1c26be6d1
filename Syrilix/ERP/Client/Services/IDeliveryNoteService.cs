/*
 * Contract for delivery-note operations. Most results come wrapped in ServiceResponse, while the
 * PDF comes back as bare bytes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Sales.DeliveryNote;

namespace Syrilix.ERP.Client.Services
{
    public interface IDeliveryNoteService
    {
        /// <summary>
        /// Create and update return the saved note in the same SaveDeliveryNoteRequest shape that
        /// was sent. Update takes no separate id, so the request itself identifies the note.
        /// </summary>
        Task<ServiceResponse<SaveDeliveryNoteRequest>> CreateAsync(SaveDeliveryNoteRequest request, CancellationToken ct = default);
        Task<ServiceResponse<SaveDeliveryNoteRequest>> UpdateAsync(SaveDeliveryNoteRequest request, CancellationToken ct = default);
        Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default);
        Task<ServiceResponse<GetDeliveryNoteResponse>> GetAsync(Guid id, CancellationToken ct = default);
        Task<ServiceResponse<PagedResult<DeliveryNoteSummaryDto>>> SearchDeliveryNotesAsync(SearchDeliveryNoteRequest request, CancellationToken ct = default);
        Task<ServiceResponse<SaveDeliveryNoteRequest>> CreateFromSaleOrderAsync(Guid saleOrderId, CancellationToken ct = default);
        Task<byte[]> GeneratePdfAsync(Guid id, CancellationToken ct = default);
    }
}
