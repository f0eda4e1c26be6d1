/*
 * Declares the client contract for serial numbers: paged search, fetch, create, update, status
 * change, traceability and the serials available for one product. Each call returns a
 * ServiceResponse.
 */
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Threading;

namespace Syrilix.ERP.Client.Services;

public interface ISerialNumberService
{
    Task<ServiceResponse<PagedResult<SerialNumberSummaryDto>>> SearchSerialNumbersAsync(SearchSerialNumberRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetSerialNumberResponse>> GetSerialNumberAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveSerialNumberResponse>> CreateAsync(SaveSerialNumberRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveSerialNumberResponse>> UpdateAsync(Guid id, SaveSerialNumberRequest request, CancellationToken ct = default);
    Task<ServiceResponse<UpdateSerialNumberStatusResponse>> UpdateStatusAsync(UpdateSerialNumberStatusRequest request, CancellationToken ct = default);
    /// <summary>
    /// Tracing looks a serial up by its number text rather than by Guid id.
    /// </summary>
    Task<ServiceResponse<SerialTraceabilityDto>> TraceAsync(string number, CancellationToken ct = default);
    /// <summary>
    /// Returns an unpaged list limited to a single product id.
    /// </summary>
    Task<ServiceResponse<List<SerialNumberSummaryDto>>> GetAvailableAsync(Guid productId, CancellationToken ct = default);
}
