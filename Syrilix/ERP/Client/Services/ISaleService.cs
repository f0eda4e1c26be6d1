/*
 * Declares the client contract for sales: saving normal and contingency sales, authorizing a
 * pending sale, searching and enterprise reporting, fetching invoices, tickets and budgets, and a
 * top-products query.
 */
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public interface ISaleService
{
    /// <summary>
    /// enableOfflineFallback defaults to true, so a caller must pass false when a sale should not
    /// fall back to offline handling.
    /// </summary>
    Task<ServiceResponse<SaveSaleResponse>> SaveSaleAsync(SaveSaleRequest request, bool enableOfflineFallback = true, CancellationToken ct = default);
    Task<ServiceResponse<PagedResult<SaleSummaryDto>>> SearchSalesAsync(SearchSalesReport request, CancellationToken ct = default);
    Task<ServiceResponse<GetInvoiceResponse>> GetInvoiceAsync(Guid invoiceId, CancellationToken ct = default);
    Task<ServiceResponse<GetTicketResponse>> GetTicketAsync(Guid ticketId, CancellationToken ct = default);
    Task<ServiceResponse<GetBudgetResponse>> GetBudgetAsync(Guid budgetId, CancellationToken ct = default);
    /// <summary>
    /// topN defaults to 5 when no count is passed.
    /// </summary>
    Task<ServiceResponse<GetTopProductsResponse>> GetTopProductsAsync(int topN = 5, CancellationToken ct = default);
    Task<ServiceResponse<SaveSaleResponse>> SaveContingencySaleAsync(SaveSaleRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveSaleResponse>> AuthorizePendingSaleAsync(Guid saleId, CancellationToken ct = default);
    Task<ServiceResponse<SalesReportEnterpriseResponse>> SearchSalesEnterpriseReportAsync(SearchSalesReport request, CancellationToken ct = default);
}
