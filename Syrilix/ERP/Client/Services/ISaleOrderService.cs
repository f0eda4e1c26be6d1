using Syrilix.ERP.Models.Sales.Order;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
#if WINDOWS
using Microsoft.UI.Xaml.Controls;
using System.Runtime.Versioning;
#endif

namespace Syrilix.ERP.Client.Services;

public interface ISaleOrderService
{
    Task<ServiceResponse<SaveSaleOrderRequest>> CreateAsync(SaveSaleOrderRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveSaleOrderRequest>> UpdateAsync(SaveSaleOrderRequest request, CancellationToken ct = default);
    Task<ServiceResponse<DeleteSaleOrderResponse>> DeleteAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<GetSaleOrderResponse>> GetAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<PagedResult<SaleOrderSummaryDto>>> SearchSaleOrdersAsync(SearchSaleOrderRequest request, CancellationToken ct = default);

    Task<ServiceResponse<bool>> UpdateStatusAsync(Guid id, Guid statusId, CancellationToken ct = default);
    Task<ServiceResponse<bool>> UpdateTrackingAsync(UpdateSaleOrderTrackingRequest request, CancellationToken ct = default);

    Task<ServiceResponse<bool>> ConfirmSaleOrderAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<bool>> BackToDraftAsync(Guid id, CancellationToken ct = default);

    Task<ServiceResponse<FulfillSaleOrderResponse>> GenerateDeliveryNoteAsync(GenerateDeliveryNoteRequest request, CancellationToken ct = default);
    Task<ServiceResponse<FulfillSaleOrderResponse>> GenerateInvoiceAsync(GenerateInvoiceRequest request, CancellationToken ct = default);

    Task<byte[]> DownloadShippingLabelPdfAsync(Guid id, CancellationToken ct = default);
}
