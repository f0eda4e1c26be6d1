/*
 * Wraps the analytics endpoints under the trends-analysis route, one method per report. Every
 * method passes its typed request and the caller's cancellation token to the inherited PostAsync
 * helper, so even read-only reports go out as POST with the request object rather than a query
 * string. The helper's ServiceResponse is returned unchanged, so success, data and errors are
 * whatever that helper builds. No state is kept here beyond what the base class receives, and the
 * methods can be called in any order.
 */
using Syrilix.ERP.Models.Analytics;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using System.Net.Http.Json;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Analytics;

/// <summary>
/// Serviço para gestão de análise de tendências
/// </summary>
public class TrendsAnalysisService : BaseApiService, ITrendsAnalysisService
{
    /// <summary>
    /// Both dependencies go straight to the base class; this class keeps no fields of its own.
    /// </summary>
    public TrendsAnalysisService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }
    /// <summary>
    /// Analisa tendências de vendas
    /// </summary>
    public async Task<ServiceResponse<SalesTrendsResponse>> AnalyzeSalesTrendsAsync(
        SalesTrendsRequest request, CancellationToken ct = default)
    {
        // The request's filters travel in the POST body, so adding a filter means changing the
        // request model, not this route.
        return await PostAsync<SalesTrendsResponse>("trends-analysis/analyze-sales", request, ct);
    }

    /// <summary>
    /// Obtém os produtos mais vendidos
    /// </summary>
    public async Task<ServiceResponse<TopProductsResponse>> GetTopProductsAsync(
        TopProductsRequest request, CancellationToken ct = default)
    {
        // This is the sales-side ranking; the purchase-side ranking below is a separate endpoint
        // with its own request and response types.
        return await PostAsync<TopProductsResponse>("trends-analysis/top-products", request, ct);
    }

    /// <summary>
    /// Analisa vendas por cliente
    /// </summary>
    public async Task<ServiceResponse<ClientSalesResponse>> AnalyzeClientSalesAsync(
        ClientSalesRequest request, CancellationToken ct = default)
    {
        return await PostAsync<ClientSalesResponse>("trends-analysis/analyze-clients", request, ct);
    }

    /// <summary>
    /// Analisa tendências de compras
    /// </summary>
    public async Task<ServiceResponse<PurchaseTrendsResponse>> AnalyzePurchaseTrendsAsync(
        PurchaseTrendsRequest request, CancellationToken ct = default)
    {
        return await PostAsync<PurchaseTrendsResponse>("trends-analysis/analyze-purchases", request, ct);
    }

    /// <summary>
    /// Obtém os produtos mais comprados
    /// </summary>
    public async Task<ServiceResponse<TopPurchasedProductsResponse>> GetTopPurchasedProductsAsync(
        TopPurchasedProductsRequest request, CancellationToken ct = default)
    {
        // This is the purchase-side counterpart of GetTopProductsAsync, with its own types.
        return await PostAsync<TopPurchasedProductsResponse>("trends-analysis/top-purchased-products", request, ct);
    }

    /// <summary>
    /// Analisa compras por fornecedor
    /// </summary>
    public async Task<ServiceResponse<ProviderPurchasesResponse>> AnalyzeProviderPurchasesAsync(
        ProviderPurchasesRequest request, CancellationToken ct = default)
    {
        return await PostAsync<ProviderPurchasesResponse>("trends-analysis/analyze-providers", request, ct);
    }

    /// <summary>
    /// Obtém o relatório de comparação de produtos
    /// </summary>
    public async Task<ServiceResponse<GetProductComparisonResponse>> GetProductComparisonReportAsync(
        GetProductComparisonRequest request, CancellationToken ct = default)
    {
        // This is the summary comparison; the detail variant below uses a different route and
        // types, so a page showing both needs two calls.
        return await PostAsync<GetProductComparisonResponse>("trends-analysis/product-comparison", request, ct);
    }

    /// <summary>
    /// It is expression-bodied but behaves like the block-bodied methods: one awaited PostAsync
    /// call.
    /// </summary>
    public async Task<ServiceResponse<GetProductDetailComparisonResponse>> GetProductDetailComparisonAsync(GetProductDetailComparisonRequest request, CancellationToken ct = default)
        => await PostAsync<GetProductDetailComparisonResponse>("trends-analysis/product-detail-comparison", request, ct);

    public async Task<ServiceResponse<GetProductPriceAuditResponse>> GetProductPriceAuditReportAsync(
        GetProductPriceAuditRequest request, CancellationToken ct = default)
    {
        return await PostAsync<GetProductPriceAuditResponse>("trends-analysis/product-price-audit", request, ct);
    }

    public async Task<ServiceResponse<GetProductPriceAuditDetailResponse>> GetProductPriceAuditDetailAsync(
        GetProductPriceAuditDetailRequest request, CancellationToken ct = default)
    {
        // This is the detail counterpart of the price audit report; the two are independent
        // requests, not a paged continuation.
        return await PostAsync<GetProductPriceAuditDetailResponse>("trends-analysis/product-price-audit-detail", request, ct);
    }

    public async Task<ServiceResponse<FinancialProjectionResponse>> AnalyzeFinancialProjectionAsync(
        FinancialProjectionRequest request, CancellationToken ct = default)
    {
        return await PostAsync<FinancialProjectionResponse>("trends-analysis/financial-projection", request, ct);
    }

    public async Task<ServiceResponse<InventoryProjectionResponse>> GetInventoryProjectionAsync(
        InventoryProjectionRequest request, CancellationToken ct = default)
    {
        return await PostAsync<InventoryProjectionResponse>("trends-analysis/inventory-projection", request, ct);
    }

    public async Task<ServiceResponse<AgingReportResponse>> GetAgingReportAsync(
        AgingReportRequest request, CancellationToken ct = default)
    {
        // As with the others, any failure reaches the caller only through the ServiceResponse that
        // PostAsync builds; nothing is caught here.
        return await PostAsync<AgingReportResponse>("trends-analysis/aging-report", request, ct);
    }
}
