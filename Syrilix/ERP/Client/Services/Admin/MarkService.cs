/*
 * Forwards mark search, lookup, get, create, update and delete calls to routes under "marks"
 * through the base API helpers, appending the Guid for single-record operations. Unlike
 * ClientService, there is no local cache and no offline path.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Admin.Mark;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    public class MarkService : BaseApiService, IMarkService
    {
        public MarkService(HttpClient httpClient, IAuthStateService authStateService)
            : base(httpClient, authStateService)
        {
        }

        public async Task<ServiceResponse<PagedResult<MarkItem>>> SearchMarksAsync(SearchMarkRequest request, CancellationToken ct = default)
        {
            return await QueryAsync<PagedResult<MarkItem>>("marks/search", request, ct);
        }

        /// <summary>
        /// Lookup results are a flat read-only list of LookupItemDTO rather than a paged result,
        /// queried from "marks/lookup" with the LookupRequest.
        /// </summary>
        public async Task<ServiceResponse<System.Collections.Generic.IReadOnlyList<LookupItemDTO>>> GetMarkLookupAsync(LookupRequest rq, CancellationToken ct = default)
        {
            return await QueryAsync<System.Collections.Generic.IReadOnlyList<LookupItemDTO>>("marks/lookup", rq, ct);
        }

        public async Task<ServiceResponse<GetMarkResponse>> GetMarkAsync(Guid id, CancellationToken ct = default)
        {
            return await GetAsync<GetMarkResponse>($"marks/{id}", ct);
        }

        public async Task<ServiceResponse<SaveMarkResponse>> CreateMarkAsync(SaveMarkRequest request, CancellationToken ct = default)
        {
            return await PostAsync<SaveMarkResponse>("marks", request, ct);
        }

        public async Task<ServiceResponse<SaveMarkResponse>> UpdateMarkAsync(Guid id, SaveMarkRequest request, CancellationToken ct = default)
        {
            return await PutAsync<SaveMarkResponse>($"marks/{id}", request, ct);
        }

        /// <summary>
        /// The payload type is object, so callers can only inspect the ServiceResponse wrapper and
        /// get no typed result.
        /// </summary>
        public async Task<ServiceResponse<object>> DeleteMarkAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<object>($"marks/{id}", ct);
        }
    }
}
