/*
 * Declares saving a ticket from a SaveSaleRequest, which returns the same SaveSaleResponse type
 * used for sales, and printing an existing ticket by id.
 */
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Threading;

namespace Syrilix.ERP.Client.Services;

public interface ITicketService
{
    Task<ServiceResponse<SaveSaleResponse>> SaveTicketAsync(SaveSaleRequest request, CancellationToken ct = default);
    Task<ServiceResponse<object>> PrintTicketAsync(Guid ticketId, CancellationToken ct = default);
}
