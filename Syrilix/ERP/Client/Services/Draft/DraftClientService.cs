/*
 * Client calls for draft documents: saving, reading one by key, listing the caller's own or the
 * tenant's drafts, taking one over and deleting one. Each method forwards to an inherited HTTP
 * helper and returns its ServiceResponse unchanged. Drafts are addressed by a string key for read
 * and delete but by a Guid for take-over.
 */
using Syrilix.ERP.Models.Draft;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using System.Net.Http.Json;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Draft;

public class DraftClientService : BaseApiService, IDraftClientService
{
    public DraftClientService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<DraftDocumentResponse>> SaveDraftAsync(
        SaveDraftDocumentRequest request,
        CancellationToken ct = default)
    {
        return await PostAsync<DraftDocumentResponse>("drafts", request, ct);
    }

    public async Task<ServiceResponse<DraftDocumentResponse>> GetDraftByKeyAsync(
        string key,
        CancellationToken ct = default)
    {
        // The key goes into the path verbatim, so it must form a single URL segment.
        return await GetAsync<DraftDocumentResponse>($"drafts/{key}", ct);
    }

    public async Task<ServiceResponse<List<DraftSummaryResponse>>> GetMyDraftsAsync(
        CancellationToken ct = default)
    {
        return await GetAsync<List<DraftSummaryResponse>>("drafts/my", ct);
    }

    public async Task<ServiceResponse<List<DraftSummaryResponse>>> GetAllTenantDraftsAsync(
        Guid? branchId = null,
        CancellationToken ct = default)
    {
        // The branch filter is added only when given; a null branchId requests drafts/tenant with
        // no query.
        var url = branchId.HasValue ? $"drafts/tenant?branchId={branchId.Value}" : "drafts/tenant";
        return await GetAsync<List<DraftSummaryResponse>>(url, ct);
    }

    public async Task<ServiceResponse<DraftDocumentResponse>> TakeOverDraftAsync(
        Guid draftId,
        CancellationToken ct = default)
    {
        // An empty object is sent as the body because the route alone identifies the draft.
        return await PostAsync<DraftDocumentResponse>($"drafts/{draftId}/take-over", new { }, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteDraftAsync(
        string key,
        CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"drafts/{key}", ct);
    }
}
