using Syrilix.ERP.Models.Analytics;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Analytics;

/// <summary>
/// Interfaz para el servicio de análisis de tendencias intermensuales y productos más vendidos
/// </summary>
public interface ITrendsAnalysisService
{
    /// <summary>
    /// Obtiene análisis de tendencias de ventas por período
    /// Compara ventas entre períodos actual y anterior para identificar crecimiento/decrecimiento
    /// </summary>
    Task<ServiceResponse<SalesTrendsResponse>> AnalyzeSalesTrendsAsync(
        SalesTrendsRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene los productos más vendidos en un período
    /// </summary>
    Task<ServiceResponse<TopProductsResponse>> GetTopProductsAsync(
        TopProductsRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene análisis de ventas por cliente con comparativas históricas
    /// </summary>
    Task<ServiceResponse<ClientSalesResponse>> AnalyzeClientSalesAsync(
        ClientSalesRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene análisis de tendencias de compras por período
    /// </summary>
    Task<ServiceResponse<PurchaseTrendsResponse>> AnalyzePurchaseTrendsAsync(
        PurchaseTrendsRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene los productos más comprados en un período
    /// </summary>
    Task<ServiceResponse<TopPurchasedProductsResponse>> GetTopPurchasedProductsAsync(
        TopPurchasedProductsRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene análisis de compras por proveedor con comparativas históricas
    /// </summary>
    Task<ServiceResponse<ProviderPurchasesResponse>> AnalyzeProviderPurchasesAsync(
        ProviderPurchasesRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene reporte de comparativa: Margen de Venta vs Costo de Recompra
    /// </summary>
    Task<ServiceResponse<GetProductComparisonResponse>> GetProductComparisonReportAsync(
        GetProductComparisonRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene el detalle analítico (FIFO/LIFO) de compra vs venta de un producto
    /// </summary>
    Task<ServiceResponse<GetProductDetailComparisonResponse>> GetProductDetailComparisonAsync(
        GetProductDetailComparisonRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene reporte de comparativa: Precio vs Costo (todos los productos)
    /// </summary>
    Task<ServiceResponse<GetProductPriceAuditResponse>> GetProductPriceAuditReportAsync(
        GetProductPriceAuditRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene el detalle histórico de costo vs rentabilidad de un producto
    /// </summary>
    Task<ServiceResponse<GetProductPriceAuditDetailResponse>> GetProductPriceAuditDetailAsync(
        GetProductPriceAuditDetailRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene la proyección financiera de flujo de caja y núcleo de rentabilidad basado en el pipeline
    /// </summary>
    Task<ServiceResponse<FinancialProjectionResponse>> AnalyzeFinancialProjectionAsync(
        FinancialProjectionRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene la proyección de inventario y duración de stock basado en las tasas de consumo históricas
    /// </summary>
    Task<ServiceResponse<InventoryProjectionResponse>> GetInventoryProjectionAsync(
        InventoryProjectionRequest request,
        CancellationToken ct = default);

    /// <summary>
    /// Obtiene la antigüedad de saldos consolidada de clientes y proveedores agrupada por línea (categoría/marca)
    /// </summary>
    Task<ServiceResponse<AgingReportResponse>> GetAgingReportAsync(
        AgingReportRequest request,
        CancellationToken ct = default);
}
