/*
 * Runs audit-trail searches by converting the client's request into the backend's request type,
 * posting it to "audit/search" and mapping the reply into a PagedResult of AuditItem. The client
 * side counts pages from zero and the backend counts from one, so the page number is shifted on
 * the way out and shifted back on the way in. A failed reply becomes an error ServiceResponse with
 * no Data.
 */
using Syrilix.Admin.Models.Audit;
using Syrilix.ERP.Models.Audit;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Application API service for audit trail HTTP calls.
/// </summary>
public class AuditService : BaseApiService, IAuditService
{
    public AuditService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    /// <summary>Search audit trail records with pagination (POST audit/search).</summary>
    public async Task<ServiceResponse<PagedResult<AuditItem>>> SearchAuditAsync(
        Syrilix.ERP.Models.Audit.GetAuditTrailRequest request, CancellationToken ct = default)
    {
        // Page is the zero-based NormalizedPageIndex plus one, so index 0 is sent as page 1.
        // Search uses request.Search unless it is null or whitespace, and then falls back to
        // SearchTerm.
        var backendRequest = new Syrilix.Admin.Models.Audit.GetAuditTrailRequest
        {
            Page = request.NormalizedPageIndex + 1,
            PageSize = request.NormalizedPageSize,
            UserId = request.UserId,
            EntityType = request.EntityType,
            Action = request.Action,
            DateFrom = request.DateFrom,
            DateTo = request.DateTo,
            Search = !string.IsNullOrWhiteSpace(request.Search) ? request.Search : request.SearchTerm,
        };

        var response = await PostAsync<GetAuditTrailResponse>("audit/search", backendRequest, ct);

        // A reply counts as failed when Status is false or Data is null. The server's Error and
        // Message are carried over, and one more error is added using the first non-null of the
        // error text, the message or a fixed fallback.
        if (!response.Status || response.Data == null)
        {
            var err = new ServiceResponse<PagedResult<AuditItem>>
            {
                Error = response.Error,
                Message = response.Message,
            };
            return err.AddError(response.Error?.ErrorMessage ?? response.Message ?? "Error loading audit trail.");
        }

        // PrimaryKey is mapped to EntityId. Null OldValues or NewValues become empty strings, so
        // consumers never see null for those two fields.
        var audits = response.Data.Audits.Select(a => new AuditItem
        {
            AuditTrailId = a.AuditTrailId,
            UserId = a.UserId,
            Login = a.Login,
            ClientIp = a.ClientIp,
            EntityType = a.EntityType,
            EntityId = a.PrimaryKey,
            Action = a.Action,
            OldValues = a.OldValues ?? string.Empty,
            NewValues = a.NewValues ?? string.Empty,
            CreatedAt = a.CreatedAt,
        }).ToList();

        return new ServiceResponse<PagedResult<AuditItem>>
        {
            Data = new PagedResult<AuditItem>
            {
                Items = audits,
                TotalCount = response.Data.Total,
                PageIndex = Math.Max(0, response.Data.Page - 1),
                PageSize = response.Data.PageSize > 0 ? response.Data.PageSize : request.NormalizedPageSize
            }
        };
    }
}
