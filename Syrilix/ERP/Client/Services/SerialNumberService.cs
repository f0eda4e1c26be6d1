/*
 * Client proxy for the serial number endpoints under serialnumber/. It covers paged search, single
 * lookup, create, update, status change, tracing by number and listing the available serials for a
 * product. Each method only builds the route and passes it, with any body, to an inherited
 * base-class helper, returning that helper's ServiceResponse; nothing is stored between calls.
 */
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Shared.Models;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public class SerialNumberService : BaseApiService, ISerialNumberService
{
    public SerialNumberService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<PagedResult<SerialNumberSummaryDto>>> SearchSerialNumbersAsync(SearchSerialNumberRequest request, CancellationToken ct = default)
    {
        return await this.QueryAsync<PagedResult<SerialNumberSummaryDto>>("serialnumber/search", request, ct);
    }

    public async Task<ServiceResponse<GetSerialNumberResponse>> GetSerialNumberAsync(Guid id, CancellationToken ct = default)
    {
        return await this.GetAsync<GetSerialNumberResponse>($"serialnumber/{id}", ct);
    }

    public async Task<ServiceResponse<SaveSerialNumberResponse>> CreateAsync(SaveSerialNumberRequest request, CancellationToken ct = default)
    {
        return await this.PostAsync<SaveSerialNumberResponse>("serialnumber", request, ct);
    }

    public async Task<ServiceResponse<SaveSerialNumberResponse>> UpdateAsync(Guid id, SaveSerialNumberRequest request, CancellationToken ct = default)
    {
        // Update takes the id in the route and the data in the PUT body. Status changes instead
        // POST a separate request object to a fixed route.
        return await this.PutAsync<SaveSerialNumberResponse>($"serialnumber/{id}", request, ct);
    }

    public async Task<ServiceResponse<UpdateSerialNumberStatusResponse>> UpdateStatusAsync(UpdateSerialNumberStatusRequest request, CancellationToken ct = default)
    {
        return await this.PostAsync<UpdateSerialNumberStatusResponse>("serialnumber/status", request, ct);
    }

    public async Task<ServiceResponse<SerialTraceabilityDto>> TraceAsync(string number, CancellationToken ct = default)
    {
        // The serial number string is placed in the path as given, without escaping.
        return await this.GetAsync<SerialTraceabilityDto>($"serialnumber/trace/{number}", ct);
    }

    public async Task<ServiceResponse<List<SerialNumberSummaryDto>>> GetAvailableAsync(Guid productId, CancellationToken ct = default)
    {
        return await this.GetAsync<List<SerialNumberSummaryDto>>($"serialnumber/available/{productId}", ct);
    }
}
