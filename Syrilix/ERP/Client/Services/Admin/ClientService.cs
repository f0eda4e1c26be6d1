/*
 * Client-side access to the client records API, with a fallback to locally persisted data when the
 * connectivity service reports being offline. Search and single-client get check IsOffline on each
 * call and, when offline, answer from the local persistence service. Lookup, create, update,
 * delete and create-from-AFIP skip that check and always go through the base class's request
 * helpers. The class holds no state of its own beyond the two injected services.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    public class ClientService : BaseApiService, IClientService
    {
        /// <summary>
        /// Read on each search or get call, so the offline branch is chosen per call rather than
        /// fixed at construction.
        /// </summary>
        private readonly IConnectivityStatusService _connectivity;
        private readonly ILocalPersistenceService _local;

        public ClientService(HttpClient httpClient, IAuthStateService authStateService, IConnectivityStatusService connectivity, ILocalPersistenceService local)
            : base(httpClient, authStateService)
        {
            _connectivity = connectivity;
            _local = local;
        }

        /// <summary>
        /// Offline, every local match comes back as one page with PageIndex 0 and PageSize equal to
        /// the match count. For example, 7 matches give TotalCount 7 and PageSize 7, while no
        /// matches give PageSize 20 rather than zero.
        /// </summary>
        public async Task<ServiceResponse<PagedResult<ClientItem>>> SearchClientsAsync(SearchClientRequest request, CancellationToken ct = default)
        {
            if (_connectivity.IsOffline)
            {
                // The search term comes from the PagedRequest view of the request, then from Name,
                // and is an empty string when both are null.
                var term = ((PagedRequest)request).SearchTerm ?? request.Name ?? "";
                var items = await _local.SearchClientsAsync(term);
                return new ServiceResponse<PagedResult<ClientItem>>
                {
                    Data = new PagedResult<ClientItem>
                    {
                        Items = items,
                        TotalCount = items.Count,
                        PageIndex = 0,
                        PageSize = items.Count == 0 ? 20 : items.Count
                    }
                };
            }

            return await QueryAsync<PagedResult<ClientItem>>("clients/search", request, ct);
        }

        public async Task<ServiceResponse<System.Collections.Generic.IReadOnlyList<LookupItemDTO>>> GetClientLookupAsync(LookupRequest rq, CancellationToken ct = default)
        {
            return await QueryAsync<System.Collections.Generic.IReadOnlyList<LookupItemDTO>>("clients/lookup", rq, ct);
        }

        public async Task<ServiceResponse<GetClientResponse>> GetClientAsync(GetClientRequest request, CancellationToken ct = default)
        {
            if (_connectivity.IsOffline)
            {
                var clients = await _local.GetClientsAsync();
                // The first local client that matches any supplied key wins, in the order the
                // store returns them, so a request carrying both an id and a code can match a
                // record by either one.
                var item = clients.FirstOrDefault(x =>
                    (request.ClientId.HasValue && x.ClientId == request.ClientId.Value) ||
                    (request.ClientCode.HasValue && x.ClientCode == request.ClientCode.Value) ||
                    (!string.IsNullOrEmpty(request.CuitOrCuil) && x.CuitOrCuil == request.CuitOrCuil));
                
                // With no local match, the method falls through to the online request below even
                // while offline. A match copies only these four fields into the response.
                if (item != null)
                {
                    return new ServiceResponse<GetClientResponse>
                    {
                        Data = new GetClientResponse
                        {
                            ClientId = item.ClientId,
                            ClientCode = item.ClientCode,
                            Name = item.Name,
                            CuitOrCuil = item.CuitOrCuil
                        }
                    };
                }
            }

            // The path key prefers ClientId, then ClientCode, then CuitOrCuil. If none is set, the
            // path becomes "clients/".
            string idParam = request.ClientId?.ToString() ?? request.ClientCode?.ToString() ?? request.CuitOrCuil;
            return await GetAsync<GetClientResponse>($"clients/{idParam}", ct);
        }

        public async Task<ServiceResponse<SaveClientResponse>> CreateClientAsync(SaveClientRequest request, CancellationToken ct = default)
        {
            return await PostAsync<SaveClientResponse>("clients", request, ct);
        }

        public async Task<ServiceResponse<SaveClientResponse>> UpdateClientAsync(Guid id, SaveClientRequest request, CancellationToken ct = default)
        {
            return await PutAsync<SaveClientResponse>($"clients/{id}", request, ct);
        }

        public async Task<ServiceResponse<object>> DeleteClientAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<object>($"clients/{id}", ct);
        }

        public async Task<ServiceResponse<SaveClientResponse>> CreateClientFromAfipAsync(string cuit, CancellationToken ct = default)
        {
            // No request body is sent, and the CUIT string becomes the last path segment exactly
            // as given.
            return await PostAsync<SaveClientResponse>($"clients/create-from-afip/{cuit}", null, ct);
        }
    }
}
