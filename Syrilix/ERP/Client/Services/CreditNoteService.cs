/*
 * Thin credit-note client: each method forwards to one base-class helper on a creditnote route and
 * returns its ServiceResponse unchanged, with no caching or local state.
 */
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.CreditNote;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Implementación del servicio de notas de crédito.
/// </summary>
public class CreditNoteService : BaseApiService, ICreditNoteService
{
    public CreditNoteService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
    {
    }

    /// <summary>
    /// Returns the helper's task directly instead of awaiting it, since nothing follows the call.
    /// </summary>
    public Task<ServiceResponse<SaveCreditNoteResponse>> SaveCreditNoteAsync(SaveCreditNoteRequest request, CancellationToken ct = default)
    {
        return PostAsync<SaveCreditNoteResponse>("creditnote", request, ct);
    }

    public Task<ServiceResponse<GetCreditNoteResponse>> GetCreditNoteAsync(Guid creditNoteId, CancellationToken ct = default)
    {
        return GetAsync<GetCreditNoteResponse>($"creditnote/{creditNoteId}", ct);
    }

    public Task<ServiceResponse<PagedResult<CreditNoteItem>>> SearchCreditNotesAsync(SearchCreditNotesRequest request, CancellationToken ct = default)
    {
        // Hands the whole search request to QueryAsync rather than GetAsync.
        return QueryAsync<PagedResult<CreditNoteItem>>("creditnote/search", request, ct);
    }

    public Task<ServiceResponse<GetDocumentAvailableItemsResponse>> GetAvailableItemsForCreditNoteAsync(string docType, Guid docId, CancellationToken ct = default)
    {
        // docType and docId become raw path segments, so docType must be usable as a URL segment
        // as is.
        return GetAsync<GetDocumentAvailableItemsResponse>($"creditnote/available-items/{docType}/{docId}", ct);
    }
}
