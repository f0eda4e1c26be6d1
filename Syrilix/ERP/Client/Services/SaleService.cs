/*
 * Client proxy for sales, tickets, budgets, top products and the enterprise sales report, with an
 * offline fallback for sale submission. SaveSaleAsync posts the sale. If sending throws and the
 * fallback is enabled, it gives the sale an id when it has none, stores it through
 * ILocalPersistenceService and returns a locally built response. SyncService later replays those
 * stored sales with the fallback turned off. The ticket, budget, top-products, contingency and
 * authorize calls catch any exception and return it as an error in a ServiceResponse instead of
 * throwing.
 */
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public class SaleService : BaseApiService, ISaleService
{
    private readonly ILocalPersistenceService _localPersistenceService;

    public SaleService(HttpClient httpClient, IAuthStateService authStateService, ILocalPersistenceService localPersistenceService) : base(httpClient, authStateService)
    {
        _localPersistenceService = localPersistenceService;
    }

    public async Task<ServiceResponse<SaveSaleResponse>> SaveSaleAsync(SaveSaleRequest request, bool enableOfflineFallback = true, CancellationToken ct = default)
    {
        HttpResponseMessage response;
        try
        {
            EnsureAuthorizationHeader();
            // The sale is posted directly with HttpClient, so a transport failure surfaces as an
            // exception in the catch below.
            response = await HttpClient.PostAsJsonAsync("sales", request, ct);
        }
        catch (Exception ex) when (!ct.IsCancellationRequested)
        {
            // The filter lets exceptions pass straight through once cancellation has been
            // requested. Other failures are rethrown only when the caller has disabled the
            // fallback, as SyncService does, which keeps a failed replay from being stored again.
            if (!enableOfflineFallback) throw;

            // Fallback a offline automático (Plan B)
            Console.WriteLine($"[Offline Mode] Failed to send sale: {ex.Message}");
            
            // An empty id is replaced with a new one so the stored sale has a key, which
            // SyncService uses to delete it after a successful resend. The caller's request object
            // is changed in place.
            if (request.Id == Guid.Empty)
            {
                request.Id = Guid.NewGuid();
            }
            
            await _localPersistenceService.SavePendingSaleAsync(request);
            
            // The response reports the local id as EntityId and carries a Spanish message saying
            // the sale was saved locally and will be sent when the connection returns.
            return new ServiceResponse<SaveSaleResponse>
            {
                Message = "Sin conexión. La venta se guardó localmente y se enviará al recuperar internet.",
                Data = new SaveSaleResponse { EntityId = request.Id }
            };
        }

        // This call sits outside the try, so errors while handling a received response reach the
        // caller instead of queueing the sale.
        return await this.HandleResponse<SaveSaleResponse>(response);
    }

    public async Task<ServiceResponse<PagedResult<SaleSummaryDto>>> SearchSalesAsync(SearchSalesReport request, CancellationToken ct = default)
    {
        return await this.QueryAsync<PagedResult<SaleSummaryDto>>("sales/search", request, ct);
    }

    public async Task<ServiceResponse<GetInvoiceResponse>> GetInvoiceAsync(Guid invoiceId, CancellationToken ct = default)
    {
        return await this.GetAsync<GetInvoiceResponse>($"sales/invoice/{invoiceId}", ct);
    }

    public async Task<ServiceResponse<GetTicketResponse>> GetTicketAsync(Guid ticketId, CancellationToken ct = default)
    {
        try
        {
            // Any exception, including cancellation, becomes an error entry on a new
            // ServiceResponse instead of being thrown. GetBudgetAsync and GetTopProductsAsync
            // follow the same pattern.
            return await this.GetAsync<GetTicketResponse>($"tickets/{ticketId}", ct);
        }
        catch (Exception ex)
        {
            var response = new ServiceResponse<GetTicketResponse>();
            response.AddError(ex);
            return response;
        }
    }
    public async Task<ServiceResponse<GetBudgetResponse>> GetBudgetAsync(Guid budgetId, CancellationToken ct = default)
    {
        try
        {
            return await this.GetAsync<GetBudgetResponse>($"budgets/{budgetId}", ct);
        }
        catch (Exception ex)
        {
            var response = new ServiceResponse<GetBudgetResponse>();
            response.AddError(ex);
            return response;
        }
    }

    public async Task<ServiceResponse<GetTopProductsResponse>> GetTopProductsAsync(int topN = 5, CancellationToken ct = default)
    {
        try
        {
            return await this.GetAsync<GetTopProductsResponse>($"sales/top-products?topN={topN}", ct);
        }
        catch (Exception ex)
        {
            var response = new ServiceResponse<GetTopProductsResponse>();
            response.AddError(ex);
            return response;
        }
    }

    public async Task<ServiceResponse<SaveSaleResponse>> SaveContingencySaleAsync(SaveSaleRequest request, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthorizationHeader();
            // Sends the sale to the contingency sync route with no offline fallback; failures come
            // back as errors in the response.
            var response = await HttpClient.PostAsJsonAsync("sales/contingency/sync", request, ct);
            return await this.HandleResponse<SaveSaleResponse>(response);
        }
        catch (Exception ex)
        {
            var response = new ServiceResponse<SaveSaleResponse>();
            response.AddError(ex);
            return response;
        }
    }

    public async Task<ServiceResponse<SaveSaleResponse>> AuthorizePendingSaleAsync(Guid saleId, CancellationToken ct = default)
    {
        try
        {
            EnsureAuthorizationHeader();
            var response = await HttpClient.PostAsync($"sales/{saleId}/authorize-pending", null, ct);
            return await this.HandleResponse<SaveSaleResponse>(response);
        }
        catch (Exception ex)
        {
            var response = new ServiceResponse<SaveSaleResponse>();
            response.AddError(ex);
            return response;
        }
    }

    public async Task<ServiceResponse<SalesReportEnterpriseResponse>> SearchSalesEnterpriseReportAsync(SearchSalesReport request, CancellationToken ct = default)
    {
        return await this.PostAsync<SalesReportEnterpriseResponse>("sales/report/enterprise", request, ct);
    }
}
