/*
 * Client for the report endpoints, which return PDF or Excel files, print payloads and report
 * data. The error handling differs by group. Single-document PDFs and print data return null when
 * the status is not a success, and some of them also turn any exception into null. Most file
 * exports go through the inherited PostAndDownloadAsync and return a nullable byte array. The
 * product-list and generic-list PDFs throw HttpRequestException carrying the server's message.
 * Those two lists are sent through SendQueryRequestAsync, which sets the auth header and then
 * sends a QUERY request with a JSON body. The two nested classes give the shape of the print
 * payloads.
 */
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Analytics;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using System.Net.Http.Json;
using System.Text.Json;

namespace Syrilix.ERP.Client.Services
{
    public class ReportService : BaseApiService, IReportService
    {
        public ReportService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService)
        {
        }

        /// <summary>
        /// ResponseHeadersRead makes GetAsync return once the headers arrive, so the returned
        /// stream reads the PDF body from the network as the caller consumes it. The caller should
        /// dispose it. A status that is not a success gives null, but network errors and
        /// cancellation are passed on to the caller here.
        /// </summary>
        public async Task<Stream?> GeneratePurchasePdfAsync(Guid purchaseId, CancellationToken ct = default)
        {
            var response = await HttpClient.GetAsync($"reports/purchase/{purchaseId}", HttpCompletionOption.ResponseHeadersRead, ct);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync(ct);
                return stream;
            }

            return null;
        }

        /// <summary>
        /// Unlike the PDF methods, the whole body is buffered and parsed as JSON into the nested
        /// PurchasePrintDataResponse. If required properties are missing from the JSON,
        /// deserialization throws.
        /// </summary>
        public async Task<PurchasePrintDataResponse?> GetPurchasePrintDataAsync(Guid purchaseId, CancellationToken ct = default)
        {
            var response = await HttpClient.GetAsync($"reports/GeneratePurchasePrinter/{purchaseId}", ct);

            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadFromJsonAsync<PurchasePrintDataResponse>(ct);
            }

            return null;
        }

        /// <summary>
        /// Follows the same pattern as GeneratePurchasePdfAsync: the body is read lazily, a status
        /// that is not a success gives null, and exceptions propagate.
        /// </summary>
        public async Task<Stream?> GenerateInvoicePdfAsync(Guid invoiceId, CancellationToken ct = default)
        {
            var response = await HttpClient.GetAsync($"reports/invoice/{invoiceId}", HttpCompletionOption.ResponseHeadersRead, ct);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync(ct);
                return stream;
            }

            return null;
        }


        public async Task<Stream?> GenerateBudgetPdfAsync(Guid budgetId, CancellationToken ct = default)
        {
            // The catch-all turns every failure, including cancellation and network errors, into
            // the same null, so the caller cannot tell a failed request from a rejected one.
            try
            {
                var response = await HttpClient.GetAsync($"reports/budget/{budgetId}", HttpCompletionOption.ResponseHeadersRead, ct);

                if (response.IsSuccessStatusCode)
                {
                    var stream = await response.Content.ReadAsStreamAsync(ct);
                    return stream;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        public async Task<TicketPrintDataResponse?> GetTicketPrintDataAsync(Guid ticketId, CancellationToken ct = default)
        {
            // Has no try block, so transport errors and JSON errors reach the caller, while a
            // status that is not a success gives null.
            var response = await HttpClient.GetAsync($"reports/GenerateTicketPrinter/{ticketId}", ct);
            if (response.IsSuccessStatusCode)
                return await response.Content.ReadFromJsonAsync<TicketPrintDataResponse>(ct);
            return null;
        }

        public async Task<TicketPrintDataResponse?> GetSalePrintDataAsync(Guid saleId, CancellationToken ct = default)
        {
            // Sale print data is read into TicketPrintDataResponse, the same shape used for
            // tickets, and any exception gives null.
            try
            {
                var response = await HttpClient.GetAsync($"reports/GenerateSalePrinter/{saleId}", ct);
                if (response.IsSuccessStatusCode)
                    return await response.Content.ReadFromJsonAsync<TicketPrintDataResponse>(ct);
                return null;
            }
            catch
            {
                return null;
            }
        }

        // Credit Note Reports
        public async Task<Stream?> GenerateCreditNotePdfAsync(Guid creditNoteId, CancellationToken ct = default)
        {
            // Returns a lazily read stream like the other PDF methods, but every exception is
            // swallowed into null.
            try
            {
                var response = await HttpClient.GetAsync($"reports/creditnote/{creditNoteId}", HttpCompletionOption.ResponseHeadersRead, ct);

                if (response.IsSuccessStatusCode)
                {
                    var stream = await response.Content.ReadAsStreamAsync(ct);
                    return stream;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        public async Task<TicketPrintDataResponse?> GetCreditNotePrintDataAsync(Guid creditNoteId, CancellationToken ct = default)
        {
            try
            {
                // Credit-note print data also uses TicketPrintDataResponse, so its JSON must
                // include a logo.
                var response = await HttpClient.GetAsync($"reports/GenerateCreditNotePrinter/{creditNoteId}", ct);

                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<TicketPrintDataResponse>(ct);
                }

                return null;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// The loose filter arguments are packed into a SearchProductRequest. The name fills both
        /// Name and Term, status maps to Active, and ExportAll is set to true before the call is
        /// delegated to the request overload.
        /// </summary>
        public Task<byte[]> GenerateProductListPdfAsync(int? code = null, string? name = null, Guid? markId = null, Guid? categoryId = null, string? barCode = null, bool? status = null, CancellationToken ct = default)
        {
            var request = new SearchProductRequest
            {
                Code = code,
                Name = name,
                Term = name,
                MarkId = markId,
                CategoryId = categoryId,
                BarCode = barCode,
                Active = status,
                ExportAll = true
            };
            return GenerateProductListPdfAsync(request, ct);
        }

        public async Task<byte[]> GenerateProductListPdfAsync(SearchProductRequest request, CancellationToken ct = default)
        {
            try
            {
                // This sets the flag on the caller's object, so the object still has ExportAll
                // true after the call returns.
                request.ExportAll = true;
                // Sent with the QUERY method through the private helper, not through the inherited
                // helpers.
                var response = await SendQueryRequestAsync("reports/products/list", request, ct);

                if (response.IsSuccessStatusCode)
                {
                    // The whole PDF is loaded into memory as a byte array, not streamed.
                    var stream = await response.Content.ReadAsByteArrayAsync(ct);
                    return stream;
                }
                else
                {
                    try 
                    {
                        // The error body is first read as a ServiceResponse. The message is taken
                        // from Error.ErrorMessage, then Message, then the status name. For
                        // example, a 400 reply with neither field becomes "Error al generar PDF:
                        // Error BadRequest".
                        var serviceResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<byte[]>>(ct);
                        var errorMessage = serviceResponse?.Error?.ErrorMessage ?? serviceResponse?.Message ?? $"Error {response.StatusCode}";
                        throw new HttpRequestException($"Error al generar PDF: {errorMessage}");
                    }
                    catch (JsonException)
                    {
                        // Reached when the error body is not valid JSON, so the raw text is put
                        // into the exception message.
                        var content = await response.Content.ReadAsStringAsync(ct);
                        throw new HttpRequestException($"Error al generar PDF: {response.StatusCode} - {content}");
                    }
                }
            }
            catch (HttpRequestException)
            {
                // HttpRequestExceptions, including the two thrown above, are rethrown unchanged so
                // that the general catch below does not wrap them a second time.
                throw;
            }
            catch (Exception ex)
            {
                // Every other exception, including cancellation, is wrapped as an
                // HttpRequestException with the original kept as the inner exception, so callers
                // only need to catch that one type.
                throw new HttpRequestException($"Error al generar PDF: {ex.Message}", ex);
            }
        }

        private async Task<HttpResponseMessage> SendQueryRequestAsync<T>(string uri, T data, CancellationToken ct)
        {
            // The auth header is set here because this path calls HttpClient.SendAsync directly
            // instead of going through the inherited request helpers.
            EnsureAuthorizationHeader();
            
            var request = new HttpRequestMessage(HttpMethod.Query, uri)
            {
                Content = JsonContent.Create(data)
            };
            
            // Disposing the request message after SendAsync releases the JSON request content, and
            // the returned response is left for the caller to read.
            using var requestMessage = request;
            return await HttpClient.SendAsync(requestMessage, ct);
        }

        public async Task<byte[]> GenerateGenericListPdfAsync(string entityType, string title, string fileName, List<string> headers, List<List<string>> rows, CancellationToken ct = default)
        {
            // Empty or null headers and rows throw before any request is sent.
            if (headers == null || headers.Count == 0)
                throw new ArgumentException("Los headers no pueden estar vacíos");

            if (rows == null || rows.Count == 0)
                throw new ArgumentException("No hay filas para exportar");

            // Asegurar que todas las filas tengan el mismo número de columnas que los headers
            foreach (var row in rows)
            {
                // Rows are padded or trimmed in place, which changes the caller's lists. With 3
                // headers, a row ["a"] becomes ["a","",""], and a row of 5 cells keeps only its
                // first 3.
                if (row.Count != headers.Count)
                {
                    // Ajustar filas para que coincidan con el número de headers
                    while (row.Count < headers.Count)
                        row.Add("");
                    if (row.Count > headers.Count)
                        row.RemoveRange(headers.Count, row.Count - headers.Count);
                }
            }

            // The server receives the property names of this anonymous type, so renaming them
            // changes the request.
            var request = new
            {
                EntityType = entityType,
                Title = title,
                FileName = fileName,
                Headers = headers,
                Rows = rows
            };

            var response = await SendQueryRequestAsync("reports/generic-list", request, ct);

            if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsByteArrayAsync(ct);
                return stream;
            }
            else
            {
                // Unlike the product list, the error body is not parsed as a ServiceResponse. It
                // is put into the message as raw text.
                var content = await response.Content.ReadAsStringAsync(ct);
                throw new HttpRequestException($"Error al generar PDF: {response.StatusCode} - {content}");
            }
        }

        /// <summary>
        /// PostAndDownloadAsync returns a nullable byte array, and each PDF and Excel pair differs
        /// only in its route.
        /// </summary>
        public async Task<byte[]?> GenerateSalesReportPdfAsync(SearchSalesReport rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/sales/report", rq, ct);
        }

        public async Task<byte[]?> GenerateSalesReportExcelAsync(SearchSalesReport rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/sales/excel", rq, ct);
        }

        public async Task<GetPriceHistoryReportResponse?> GetPriceHistoryReportAsync(GetPriceHistoryReportRequest request, CancellationToken ct = default)
        {
            // The ServiceResponse wrapper is removed, so a null reply or missing Data gives null
            // and any error message from the server is dropped.
            var response = await PostAsync<GetPriceHistoryReportResponse>("reports/price-history", request, ct);
            return response?.Data;
        }

        public async Task<byte[]?> GeneratePriceHistoryReportPdfAsync(GetPriceHistoryReportRequest request, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/price-history/pdf", request, ct);
        }

        public async Task<List<GetPriceHistoryReportResponse.PriceHistoryReportItem>?> GetProductPriceHistoryAsync(Guid productId, CancellationToken ct = default)
        {
            // GetFromJsonAsync is called on HttpClient directly, so a status that is not a success
            // throws instead of returning null, and only Data is returned.
            var response = await HttpClient.GetFromJsonAsync<Syrilix.Shared.Models.ServiceResponse<List<GetPriceHistoryReportResponse.PriceHistoryReportItem>>>($"reports/price-history/product/{productId}", ct);
            return response?.Data;
        }

        public async Task<ServiceResponse<CustomerReportResponse>> GetCustomerReportAsync(SearchCustomerReportRequest rq, CancellationToken ct = default)
        {
            // Unlike GetPriceHistoryReportAsync, this returns the full ServiceResponse, so the
            // caller can still read its error details.
            return await PostAsync<CustomerReportResponse>("reports/customers/enterprise", rq, ct);
        }

        public async Task<byte[]?> GenerateCustomersReportPdfAsync(SearchCustomerReportRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/customers/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateCustomersReportExcelAsync(SearchCustomerReportRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/customers/excel", rq, ct);
        }

        public async Task<byte[]?> GenerateTrendsReportPdfAsync(SalesTrendsRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/trends/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateTrendsReportExcelAsync(SalesTrendsRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/trends/excel", rq, ct);
        }

        public async Task<byte[]?> GeneratePurchaseTrendsReportPdfAsync(PurchaseTrendsRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/purchase-trends/pdf", rq, ct);
        }

        public async Task<byte[]?> GeneratePurchaseTrendsReportExcelAsync(PurchaseTrendsRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/purchase-trends/excel", rq, ct);
        }

        public async Task<byte[]?> GeneratePriceHistoryReportExcelAsync(GetPriceHistoryReportRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/price-history/excel", rq, ct);
        }

        public async Task<byte[]?> GenerateProductPriceAuditReportPdfAsync(GetProductPriceAuditRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/price-audit/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateProductPriceAuditReportExcelAsync(GetProductPriceAuditRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/price-audit/excel", rq, ct);
        }

        /// <summary>
        /// Takes the same SearchProductRequest as the product list, so one product filter can drive
        /// both reports.
        /// </summary>
        public async Task<ServiceResponse<StockValuationReportResponse>> GetStockValuationReportAsync(SearchProductRequest rq, CancellationToken ct = default)
        {
            return await PostAsync<StockValuationReportResponse>("reports/products/stock-valuation", rq, ct);
        }

        /// <summary>
        /// The stock report's PDF and Excel versions take the same request and differ only in
        /// route.
        /// </summary>
        public async Task<byte[]?> GenerateStockProductsReportPdfAsync(SearchProductRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/products/stock/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateStockProductsReportExcelAsync(SearchProductRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/products/stock/excel", rq, ct);
        }

        /// <summary>
        /// Product comparison exports follow the same post-and-download pattern, with no handling
        /// of their own for errors.
        /// </summary>
        public async Task<byte[]?> GenerateProductComparisonReportPdfAsync(GetProductComparisonRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/product-comparison/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateProductComparisonReportExcelAsync(GetProductComparisonRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/product-comparison/excel", rq, ct);
        }

        /// <summary>
        /// The financial and inventory projection exports each post their request and return the
        /// file bytes, or null.
        /// </summary>
        public async Task<byte[]?> GenerateFinancialProjectionPdfAsync(FinancialProjectionRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/financial-projection/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateFinancialProjectionExcelAsync(FinancialProjectionRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/financial-projection/excel", rq, ct);
        }

        public async Task<byte[]?> GenerateInventoryProjectionPdfAsync(InventoryProjectionRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/inventory-projection/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateInventoryProjectionExcelAsync(InventoryProjectionRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/inventory-projection/excel", rq, ct);
        }

        /// <summary>
        /// Aging and profitability exports, whether PDF or Excel, also go through
        /// PostAndDownloadAsync.
        /// </summary>
        public async Task<byte[]?> GenerateAgingReportPdfAsync(AgingReportRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/aging/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateAgingReportExcelAsync(AgingReportRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/aging/excel", rq, ct);
        }

        public async Task<byte[]?> GenerateProfitReportPdfAsync(ProfitReportRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/profitability/pdf", rq, ct);
        }

        public async Task<byte[]?> GenerateProfitReportExcelAsync(ProfitReportRequest rq, CancellationToken ct = default)
        {
            return await PostAndDownloadAsync("reports/profitability/excel", rq, ct);
        }

        /// <summary>
        /// Purchase and Company are required, so code that builds this type must set them, and a
        /// JSON reply without them fails to deserialize. Provider and Logo may be absent.
        /// </summary>
        public class PurchasePrintDataResponse
        {
            public required GetPurchaseResponse Purchase { get; set; }
            public required GetCompanyResponse Company { get; set; }
            public GetProviderResponse? Provider { get; set; }
            public byte[]? Logo { get; set; }
        }

        /// <summary>
        /// This type is shared by ticket, sale and credit-note print data, and unlike the purchase
        /// payload, Logo is required here as well.
        /// </summary>
        public class TicketPrintDataResponse
        {
            public required GetTicketResponse Ticket { get; set; }
            public required GetCompanyResponse Company { get; set; }
            public required byte[] Logo { get; set; }
        }
    }
}
