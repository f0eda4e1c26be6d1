/*
 * Declares the client contract for draft documents. Drafts are saved, read and deleted by a string
 * key, listed for the current user or across the tenant, and taken over by draft Guid.
 */
using Syrilix.ERP.Models.Draft;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Draft;

/// <summary>
/// Interfaz cliente para el servicio de gestión de documentos borrador.
/// </summary>
public interface IDraftClientService
{
    Task<ServiceResponse<DraftDocumentResponse>> SaveDraftAsync(SaveDraftDocumentRequest request, CancellationToken ct = default);
    /// <summary>
    /// Read and delete use the string key, while takeover uses the draft's Guid.
    /// </summary>
    Task<ServiceResponse<DraftDocumentResponse>> GetDraftByKeyAsync(string key, CancellationToken ct = default);
    Task<ServiceResponse<List<DraftSummaryResponse>>> GetMyDraftsAsync(CancellationToken ct = default);
    /// <summary>
    /// branchId defaults to null, so callers can omit it when listing.
    /// </summary>
    Task<ServiceResponse<List<DraftSummaryResponse>>> GetAllTenantDraftsAsync(Guid? branchId = null, CancellationToken ct = default);
    Task<ServiceResponse<DraftDocumentResponse>> TakeOverDraftAsync(Guid draftId, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteDraftAsync(string key, CancellationToken ct = default);
}
