/*
 * A thin client that maps work center search, get, create, update and delete onto the workcenter
 * endpoints. Each call is passed to a BaseApiService helper, which returns a ServiceResponse.
 * Create and update both send SaveWorkCenterRequest.
 */
using Syrilix.ERP.Models.Manufacturing.WorkCenter;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using System.Net.Http;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services.Manufacturing;

public class WorkCenterService : BaseApiService, IWorkCenterService
{
    public WorkCenterService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<PagedResult<WorkCenterItem>>> SearchWorkCentersAsync(SearchWorkCenterRequest request, CancellationToken ct = default)
    {
        // The search request object goes to the QueryAsync helper, and its result is a paged list.
        return await QueryAsync<PagedResult<WorkCenterItem>>("workcenter/search", request, ct);
    }

    public async Task<ServiceResponse<GetWorkCenterResponse>> GetWorkCenterAsync(Guid id, CancellationToken ct = default)
    {
        // The id is placed in the path, as it is for update and delete.
        return await GetAsync<GetWorkCenterResponse>($"workcenter/{id}", ct);
    }

    public async Task<ServiceResponse<SaveWorkCenterResponse>> CreateAsync(SaveWorkCenterRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveWorkCenterResponse>("workcenter", request, ct);
    }

    public async Task<ServiceResponse<SaveWorkCenterResponse>> UpdateAsync(Guid id, SaveWorkCenterRequest request, CancellationToken ct = default)
    {
        return await PutAsync<SaveWorkCenterResponse>($"workcenter/{id}", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default)
    {
        // The explicit type argument sends this call to the base class's generic
        // DeleteAsync<bool>, not back to this method.
        return await DeleteAsync<bool>($"workcenter/{id}", ct);
    }
}
