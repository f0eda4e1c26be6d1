/*
 * Declares search, fetch, create, update and completion of warehouse transfers.
 */
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public interface IWarehouseTransferService
{
    Task<ServiceResponse<PagedResult<TransferSummaryDto>>> SearchWarehouseTransfersAsync(SearchTransferRequest request, CancellationToken ct = default);
    /// <summary>
    /// Fetching returns the SaveTransferRequest shape itself, so a loaded transfer can be edited
    /// and passed to UpdateAsync.
    /// </summary>
    Task<ServiceResponse<SaveTransferRequest>> GetByIdAsync(Guid id, CancellationToken ct = default);
    
    Task<ServiceResponse<SaveTransferResponse>> CreateAsync(SaveTransferRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveTransferResponse>> UpdateAsync(Guid id, SaveTransferRequest request, CancellationToken ct = default);
    /// <summary>
    /// Completion takes only the transfer id.
    /// </summary>
    Task<ServiceResponse<object>> CompleteAsync(Guid id, CancellationToken ct = default);
}
