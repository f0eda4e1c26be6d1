/*
 * Client for the warehouse transfer endpoints under "warehousetransfers". It forwards search,
 * load, create, update and complete calls to inherited BaseApiService helpers and returns their
 * ServiceResponse unchanged.
 */
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.Shared.Models;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

public class WarehouseTransferService : BaseApiService, IWarehouseTransferService
{
    public WarehouseTransferService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<Shared.Models.PagedResult<TransferSummaryDto>>> SearchWarehouseTransfersAsync(SearchTransferRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<Shared.Models.PagedResult<TransferSummaryDto>>("warehousetransfers/search", request, ct);
    }

    public async Task<ServiceResponse<SaveTransferRequest>> GetByIdAsync(Guid id, CancellationToken ct = default)
    {
        // Returns the same SaveTransferRequest type that CreateAsync and UpdateAsync send. A
        // loaded transfer can therefore be edited and passed straight back to UpdateAsync.
        return await GetAsync<SaveTransferRequest>($"warehousetransfers/{id}", ct);
    }

    public async Task<ServiceResponse<SaveTransferResponse>> CreateAsync(SaveTransferRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveTransferResponse>("warehousetransfers", request, ct);
    }

    public async Task<ServiceResponse<SaveTransferResponse>> UpdateAsync(Guid id, SaveTransferRequest request, CancellationToken ct = default)
    {
        // The id goes in the path with PUT; CreateAsync posts the same request type without an id.
        return await PutAsync<SaveTransferResponse>($"warehousetransfers/{id}", request, ct);
    }

    public async Task<ServiceResponse<object>> CompleteAsync(Guid id, CancellationToken ct = default)
    {
        // The action is carried by the "/complete" path. An empty anonymous object is passed as
        // the body.
        return await PostAsync<object>($"warehousetransfers/{id}/complete", new { }, ct);
    }
}
