/*
 * Forwards ticket calls to the ERP API through the inherited PostAsync helper, which returns each
 * result wrapped in a ServiceResponse.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service for ticket operations via the ERP API.
/// </summary>
public class TicketService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), ITicketService
{
  /// <inheritdoc />
  public async Task<ServiceResponse<SaveSaleResponse>> SaveTicketAsync(SaveSaleRequest request, CancellationToken ct = default)
  {
    return await PostAsync<SaveSaleResponse>("tickets", request, ct);
  }

  /// <inheritdoc />
  public async Task<ServiceResponse<object>> PrintTicketAsync(Guid ticketId, CancellationToken ct = default)
  {
    // Printing needs no request data, so an empty anonymous object is posted as the body and the
    // ticket id travels only in the route.
    return await PostAsync<object>($"tickets/{ticketId}/print", new { }, ct);
  }
}
