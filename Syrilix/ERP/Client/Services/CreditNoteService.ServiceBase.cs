/*
 * Wraps the credit-note endpoints over HTTP. Each method composes a URL from GetApiPrefix(), calls
 * the shared _http client and passes the reply to the inherited HandleResponse<T>. Saving also
 * reads the inherited CurrentUser to choose a role name for the query string. The available-items
 * lookup goes to a documents route rather than the credit-notes one. Every exception, cancellation
 * included, is returned as a failed response titled SystemMessages.CommunicationError with
 * SystemErrorCodes.InternalServerError.
 */
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.System;
using Syrilix.Shared.Models.Constants;
using Syrilix.ERP.Models.CreditNote;
using Syrilix.ERP.Models.Shared;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services
{
    public class CreditNoteService : ServiceBase, ICreditNoteService
    {
        public CreditNoteService(HttpClient http, IConfiguration config) : base(http, config)
        {
        }

        /// <inheritdoc/>
        public async Task<ServiceResponse<SaveCreditNoteResponse>> SaveCreditNoteAsync(SaveCreditNoteRequest request, CancellationToken ct = default)
        {
            try
            {
                // Only the first role is sent. When there is no current user, no role collection
                // or no first element, RoleDefaultNames.Employee is used, so the query always
                // carries a roleName.
                var roleName = CurrentUser?.Roles?.FirstOrDefault() ?? RoleDefaultNames.Employee;
                var response = await _http.PostAsJsonAsync($"{GetApiPrefix()}/credit-notes?roleName={roleName}", request, ct);
                return await HandleResponse<SaveCreditNoteResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<SaveCreditNoteResponse>(success: false, title: SystemMessages.CommunicationError, message: ex.Message, code: SystemErrorCodes.InternalServerError);
            }
        }

        /// <inheritdoc/>
        public async Task<ServiceResponse<GetCreditNoteResponse>> GetCreditNoteAsync(Guid creditNoteId, CancellationToken ct = default)
        {
            try
            {
                // The id goes into the path in its default hyphenated Guid form.
                var response = await _http.GetAsync($"{GetApiPrefix()}/credit-notes/{creditNoteId}", ct);
                return await HandleResponse<GetCreditNoteResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<GetCreditNoteResponse>(success: false, title: SystemMessages.CommunicationError, message: ex.Message, code: SystemErrorCodes.InternalServerError);
            }
        }

        /// <inheritdoc/>
        public async Task<ServiceResponse<PagedResult<CreditNoteItem>>> SearchCreditNotesAsync(SearchCreditNotesRequest request, CancellationToken ct = default)
        {
            try
            {
                // Unlike the batch search, Page and PageSize are left out when zero or negative.
                // The '?' is added only if at least one parameter is present.
                var queryParams = new List<string>();
                if (request.Page > 0)
                    queryParams.Add($"Page={request.Page}");
                if (request.PageSize > 0)
                    queryParams.Add($"PageSize={request.PageSize}");
                if (!string.IsNullOrEmpty(request.SearchTerm))
                    queryParams.Add($"SearchTerm={Uri.EscapeDataString(request.SearchTerm)}");
                // Dates use the "O" round-trip format, which keeps fractional seconds and, where
                // the value carries one, its offset or UTC marker.
                if (request.CreatedFrom.HasValue)
                    queryParams.Add($"CreatedFrom={request.CreatedFrom.Value:O}");
                if (request.CreatedUntil.HasValue)
                    queryParams.Add($"CreatedUntil={request.CreatedUntil.Value:O}");
                if (!string.IsNullOrEmpty(request.OrderBy))
                    queryParams.Add($"OrderBy={Uri.EscapeDataString(request.OrderBy)}");
                if (request.OrderDescending.HasValue)
                    queryParams.Add($"OrderDescending={request.OrderDescending.Value}");

                // Example: Page=1, PageSize=0 and SearchTerm="nc 5", with nothing else set, gives
                // "?Page=1&SearchTerm=nc%205". An all-empty request queries "…/credit-notes" with
                // no query string at all.
                var queryString = queryParams.Count > 0 ? "?" + string.Join("&", queryParams) : string.Empty;
                var response = await _http.GetAsync($"{GetApiPrefix()}/credit-notes{queryString}", ct);
                return await HandleResponse<PagedResult<CreditNoteItem>>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<PagedResult<CreditNoteItem>>(success: false, title: SystemMessages.CommunicationError, message: ex.Message, code: SystemErrorCodes.InternalServerError);
            }
        }

        /// <inheritdoc/>
        public async Task<ServiceResponse<GetDocumentAvailableItemsResponse>> GetAvailableItemsForCreditNoteAsync(string docType, Guid docId, CancellationToken ct = default)
        {
            try
            {
                // docType is escaped before it joins the query. A null docType makes
                // Uri.EscapeDataString throw, and the catch below turns that into a failed
                // response.
                var encodedDocType = Uri.EscapeDataString(docType);
                // docId is written as a standard hyphenated Guid and needs no escaping.
                var response = await _http.GetAsync($"{GetApiPrefix()}/documents/available-quantities-for-credit-note?docType={encodedDocType}&docId={docId}", ct);
                return await HandleResponse<GetDocumentAvailableItemsResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<GetDocumentAvailableItemsResponse>(success: false, title: SystemMessages.CommunicationError, message: ex.Message, code: SystemErrorCodes.InternalServerError);
            }
        }
    }
}
