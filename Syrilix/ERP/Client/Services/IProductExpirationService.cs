/*
 * Contract for product expiration records, which are addressed by a product id together with a lot
 * string rather than by a single key.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Admin.ProductExpiration;

namespace Syrilix.ERP.Client.Services;

public interface IProductExpirationService
{
    Task<ServiceResponse<PagedResult<ExpirationSummaryDto>>> SearchExpirationsAsync(SearchExpirationRequest request, CancellationToken ct = default);
    /// <summary>
    /// Save and update share one request type, and all three writes return untyped object payloads.
    /// </summary>
    Task<ServiceResponse<object>> SaveAsync(SaveExpirationRequest request, CancellationToken ct = default);
    Task<ServiceResponse<object>> UpdateAsync(SaveExpirationRequest request, CancellationToken ct = default);
    Task<ServiceResponse<object>> DeleteAsync(Guid productId, string lot, CancellationToken ct = default);
}
