using System;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.CreditNote;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service interface for credit notes.
    /// </summary>
    public interface ICreditNoteService
    {
        /// <summary>
        /// Saves or updates a credit note document.
        /// </summary>
        /// <param name="request">The credit note details.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse with the saved ID and success state.</returns>
        Task<ServiceResponse<SaveCreditNoteResponse>> SaveCreditNoteAsync(SaveCreditNoteRequest request, CancellationToken ct = default);

        /// <summary>
        /// Gets a single credit note by ID including its items.
        /// </summary>
        Task<ServiceResponse<GetCreditNoteResponse>> GetCreditNoteAsync(Guid creditNoteId, CancellationToken ct = default);

        /// <summary>
        /// Searches credit note documents by criteria.
        /// </summary>
        /// <param name="request">The search criteria.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>ServiceResponse with the paged search results.</returns>
        Task<ServiceResponse<PagedResult<CreditNoteItem>>> SearchCreditNotesAsync(SearchCreditNotesRequest request, CancellationToken ct = default);

        /// <summary>
        /// Retrieves available remaining quantities for a source document
        /// evaluating all previously emitted credit notes against this source document.
        /// </summary>
        Task<ServiceResponse<GetDocumentAvailableItemsResponse>> GetAvailableItemsForCreditNoteAsync(string docType, Guid docId, CancellationToken ct = default);
    }
}
