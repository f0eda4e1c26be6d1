using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Analytics;
using Syrilix.ERP.Models.Sale;
using System.Security.Cryptography;
#if WINDOWS
using Microsoft.UI.Xaml.Controls;
using System.Runtime.Versioning;
#endif

namespace Syrilix.ERP.Client.Services;

public interface IReportService
{
    Task<Stream> GeneratePurchasePdfAsync(Guid purchaseId, CancellationToken ct = default);
    Task<ReportService.PurchasePrintDataResponse> GetPurchasePrintDataAsync(Guid purchaseId, CancellationToken ct = default);
    Task<Stream> GenerateInvoicePdfAsync(Guid invoiceId, CancellationToken ct = default);
    Task<Stream> GenerateBudgetPdfAsync(Guid budgetId, CancellationToken ct = default);
    Task<Stream> GenerateCreditNotePdfAsync(Guid creditNoteId, CancellationToken ct = default);
    Task<ReportService.TicketPrintDataResponse> GetTicketPrintDataAsync(Guid ticketId, CancellationToken ct = default);
    Task<ReportService.TicketPrintDataResponse> GetSalePrintDataAsync(Guid saleId, CancellationToken ct = default);
    Task<ReportService.TicketPrintDataResponse> GetCreditNotePrintDataAsync(Guid creditNoteId, CancellationToken ct = default);
    Task<byte[]> GenerateProductListPdfAsync(int? code = null, string? name = null, Guid? markId = null, Guid? categoryId = null, string? barCode = null, bool? status = null, CancellationToken ct = default);
    Task<byte[]> GenerateProductListPdfAsync(SearchProductRequest request, CancellationToken ct = default);
    Task<byte[]> GenerateGenericListPdfAsync(string entityType, string title, string fileName, List<string> headers, List<List<string>> rows, CancellationToken ct = default);
    Task<byte[]> GenerateSalesReportPdfAsync(SearchSalesReport rq, CancellationToken ct = default);
    Task<byte[]> GenerateSalesReportExcelAsync(SearchSalesReport rq, CancellationToken ct = default);
    Task<GetPriceHistoryReportResponse> GetPriceHistoryReportAsync(GetPriceHistoryReportRequest request, CancellationToken ct = default);
    Task<byte[]> GeneratePriceHistoryReportPdfAsync(GetPriceHistoryReportRequest request, CancellationToken ct = default);
    Task<List<GetPriceHistoryReportResponse.PriceHistoryReportItem>> GetProductPriceHistoryAsync(Guid productId, CancellationToken ct = default);
    Task<byte[]> GenerateProfitReportPdfAsync(ProfitReportRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateProfitReportExcelAsync(ProfitReportRequest rq, CancellationToken ct = default);
    Task<Syrilix.Shared.Models.ServiceResponse<CustomerReportResponse>> GetCustomerReportAsync(SearchCustomerReportRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateCustomersReportPdfAsync(SearchCustomerReportRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateCustomersReportExcelAsync(SearchCustomerReportRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateTrendsReportPdfAsync(SalesTrendsRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateTrendsReportExcelAsync(SalesTrendsRequest rq, CancellationToken ct = default);
    Task<byte[]> GeneratePurchaseTrendsReportPdfAsync(PurchaseTrendsRequest rq, CancellationToken ct = default);
    Task<byte[]> GeneratePurchaseTrendsReportExcelAsync(PurchaseTrendsRequest rq, CancellationToken ct = default);
    Task<Syrilix.Shared.Models.ServiceResponse<StockValuationReportResponse>> GetStockValuationReportAsync(SearchProductRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateStockProductsReportPdfAsync(SearchProductRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateStockProductsReportExcelAsync(SearchProductRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateProductComparisonReportPdfAsync(GetProductComparisonRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateProductComparisonReportExcelAsync(GetProductComparisonRequest rq, CancellationToken ct = default);
    Task<byte[]> GeneratePriceHistoryReportExcelAsync(GetPriceHistoryReportRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateProductPriceAuditReportPdfAsync(GetProductPriceAuditRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateProductPriceAuditReportExcelAsync(GetProductPriceAuditRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateFinancialProjectionPdfAsync(FinancialProjectionRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateFinancialProjectionExcelAsync(FinancialProjectionRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateInventoryProjectionPdfAsync(InventoryProjectionRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateInventoryProjectionExcelAsync(InventoryProjectionRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateAgingReportPdfAsync(AgingReportRequest rq, CancellationToken ct = default);
    Task<byte[]> GenerateAgingReportExcelAsync(AgingReportRequest rq, CancellationToken ct = default);
}
