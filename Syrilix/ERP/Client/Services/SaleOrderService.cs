/*
 * Client proxy for the sale order endpoints under saleorders/. Create, update, delete, get,
 * search, status and tracking changes, confirm and back-to-draft transitions, and delivery note
 * and invoice generation all go through inherited base-class helpers that return a
 * ServiceResponse. The shipping label download is the only method that calls HttpClient directly,
 * and it returns raw PDF bytes or null instead of a ServiceResponse. The class holds no state.
 */
using Syrilix.ERP.Models.Sales.Order;
using Syrilix.Shared.Models;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public class SaleOrderService : BaseApiService, ISaleOrderService
{
    public SaleOrderService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<SaveSaleOrderRequest>> CreateAsync(SaveSaleOrderRequest request, CancellationToken ct = default)
    {
        return await this.PostAsync<SaveSaleOrderRequest>("saleorders", request, ct);
    }

    public async Task<ServiceResponse<SaveSaleOrderRequest>> UpdateAsync(SaveSaleOrderRequest request, CancellationToken ct = default)
    {
        // The route carries no id, so the order to update is identified only by data inside the
        // request payload.
        return await this.PutAsync<SaveSaleOrderRequest>("saleorders", request, ct);
    }

    public async Task<ServiceResponse<DeleteSaleOrderResponse>> DeleteAsync(Guid id, CancellationToken ct = default)
    {
        return await this.DeleteAsync<DeleteSaleOrderResponse>($"saleorders/{id}", ct);
    }

    public async Task<ServiceResponse<GetSaleOrderResponse>> GetAsync(Guid id, CancellationToken ct = default)
    {
        return await this.GetAsync<GetSaleOrderResponse>($"saleorders/{id}", ct);
    }

    public async Task<ServiceResponse<PagedResult<SaleOrderSummaryDto>>> SearchSaleOrdersAsync(SearchSaleOrderRequest request, CancellationToken ct = default)
    {
        return await this.QueryAsync<PagedResult<SaleOrderSummaryDto>>("saleorders/search", request, ct);
    }

    public async Task<ServiceResponse<bool>> UpdateStatusAsync(Guid id, Guid statusId, CancellationToken ct = default)
    {
        // The new status id is posted as the bare request body, not wrapped in an object.
        return await this.PostAsync<bool>($"saleorders/{id}/status", statusId, ct);
    }

    public async Task<ServiceResponse<bool>> UpdateTrackingAsync(UpdateSaleOrderTrackingRequest request, CancellationToken ct = default)
    {
        // The route is built from request.SaleOrderId, so a null request throws here before any
        // HTTP call is made.
        return await this.PatchAsync<bool>($"saleorders/{request.SaleOrderId}/tracking", request, ct);
    }

    public async Task<ServiceResponse<bool>> ConfirmSaleOrderAsync(Guid id, CancellationToken ct = default)
    {
        // Confirm and back-to-draft are POSTs with no body; the order id in the route is their
        // only input.
        return await this.PostAsync<bool>($"saleorders/{id}/confirm", null, ct);
    }

    public async Task<ServiceResponse<bool>> BackToDraftAsync(Guid id, CancellationToken ct = default)
    {
        return await this.PostAsync<bool>($"saleorders/{id}/back-to-draft", null, ct);
    }

    public async Task<ServiceResponse<FulfillSaleOrderResponse>> GenerateDeliveryNoteAsync(GenerateDeliveryNoteRequest request, CancellationToken ct = default)
    {
        return await this.PostAsync<FulfillSaleOrderResponse>("saleorders/delivery-note", request, ct);
    }

    public async Task<ServiceResponse<FulfillSaleOrderResponse>> GenerateInvoiceAsync(GenerateInvoiceRequest request, CancellationToken ct = default)
    {
        return await this.PostAsync<FulfillSaleOrderResponse>("saleorders/invoice", request, ct);
    }

    public async Task<byte[]?> DownloadShippingLabelPdfAsync(Guid id, CancellationToken ct = default)
    {
        try
        {
            // Called first because this request goes straight through HttpClient rather than
            // through a base helper.
            EnsureAuthorizationHeader();
            var response = await HttpClient.GetAsync($"saleorders/{id}/shipping-label-pdf", ct);
            // A non-success status returns null, and the unfiltered catch below also returns null
            // for any exception, cancellation included. Callers therefore cannot tell a missing
            // label from a network failure.
            if (!response.IsSuccessStatusCode) return null;

            return await response.Content.ReadAsByteArrayAsync(ct);
        }
        catch
        {
            return null;
        }
    }
}
