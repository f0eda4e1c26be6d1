/*
 * Declares the client-side contract for client administration: paged search, lookup, fetch,
 * create, update and delete, plus creating a client from a CUIT alone. Every result comes wrapped
 * in a ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin;

public interface IClientService
{
    Task<ServiceResponse<PagedResult<ClientItem>>> SearchClientsAsync(SearchClientRequest request, CancellationToken ct = default);
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetClientLookupAsync(LookupRequest request, CancellationToken ct = default);
    /// <summary>
    /// Fetching takes a GetClientRequest, whereas update and delete identify the client by a Guid.
    /// </summary>
    Task<ServiceResponse<GetClientResponse>> GetClientAsync(GetClientRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveClientResponse>> CreateClientAsync(SaveClientRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveClientResponse>> UpdateClientAsync(Guid id, SaveClientRequest request, CancellationToken ct = default);
    Task<ServiceResponse<object>> DeleteClientAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// Needs only the CUIT string, with no SaveClientRequest, and yields the same
    /// SaveClientResponse type as a normal create.
    /// </summary>
    Task<ServiceResponse<SaveClientResponse>> CreateClientFromAfipAsync(string cuit, CancellationToken ct = default);
}
