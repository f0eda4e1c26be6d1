using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Payment;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Client service interface for managing business's payment integration credentials.
/// </summary>
public interface IPaymentIntegrationClientService
{
    /// <summary>
    /// Gets a collection of active and inactive payment integrations for the current tenant.
    /// </summary>
    Task<ServiceResponse<List<PaymentIntegrationSummaryDto>>> GetIntegrationsAsync(CancellationToken ct = default);

    /// <summary>
    /// Gets a payment integration by its unique identifier.
    /// </summary>
    Task<ServiceResponse<GetPaymentIntegrationResponse>> GetIntegrationByIdAsync(Guid id, CancellationToken ct = default);

    /// <summary>
    /// Saves (creates or updates) a payment integration entry.
    /// </summary>
    Task<ServiceResponse<Guid>> SaveIntegrationAsync(SavePaymentIntegrationRequest request, CancellationToken ct = default);

    /// <summary>
    /// Deletes a payment integration.
    /// </summary>
    Task<ServiceResponse<bool>> DeleteIntegrationAsync(Guid id, CancellationToken ct = default);

    /// <summary>
    /// Toggles the inactive status of a payment integration.
    /// </summary>
    Task<ServiceResponse<bool>> ToggleIntegrationAsync(string provider, bool inactive, CancellationToken ct = default);
}
