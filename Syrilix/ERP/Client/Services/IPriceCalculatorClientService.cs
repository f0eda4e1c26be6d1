using Syrilix.ERP.Models.Pricing;
using Syrilix.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Client service interface for calculating effective prices.
    /// </summary>
    public interface IPriceCalculatorClientService
    {
        /// <summary>
        /// Calculates the effective unit price and discount percentage for a client and product.
        /// </summary>
        Task<ServiceResponse<PriceCalculationResult>> GetEffectivePriceAsync(
            Guid productId,
            Guid? clientId,
            decimal quantity = 1m,
            CancellationToken ct = default);

        /// <summary>
        /// Calculates prices in bulk for multiple products for a given client.
        /// </summary>
        Task<ServiceResponse<List<PriceCalculationResult>>> GetEffectivePricesAsync(
            List<Guid> productIds,
            Guid? clientId,
            CancellationToken ct = default);
    }
}
