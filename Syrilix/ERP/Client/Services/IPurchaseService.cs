/*
 * Declares the client contract for purchases: paged search, an aggregate summary, fetch, save,
 * delete, and the pending purchases of one provider.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

public interface IPurchaseService
{
    Task<ServiceResponse<PagedResult<PurchaseSummaryDto>>> SearchPurchasesAsync(SearchPurchaseRequest request, CancellationToken ct = default);
    /// <summary>
    /// Takes the same SearchPurchaseRequest type as SearchPurchasesAsync, so one filter object can
    /// drive both the list and its summary.
    /// </summary>
    Task<ServiceResponse<PurchaseFilterSummaryDto>> GetPurchasesSummaryAsync(SearchPurchaseRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetPurchaseResponse>> GetPurchaseAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// A single save call covers both new and existing purchases, with no separate create or
    /// update.
    /// </summary>
    Task<ServiceResponse<SavePurchaseResponse>> SavePurchaseAsync(SavePurchaseRequest request, CancellationToken ct = default);
    Task<ServiceResponse<DeletePurchaseResponse>> DeletePurchaseAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// Returns a plain list rather than a PagedResult.
    /// </summary>
    Task<ServiceResponse<List<PurchaseSummaryDto>>> GetPendingPurchasesAsync(Guid providerId, CancellationToken ct = default);
}
