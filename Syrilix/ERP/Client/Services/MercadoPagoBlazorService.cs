/*
 * Client-side wrapper for the server's Mercado Pago routes. Each method turns one call into one
 * relative request through the inherited GetAsync, PostAsync or DeleteAsync helpers and returns
 * their ServiceResponse unchanged. The routes fall into three groups: QR orders and payment
 * lookups under mercadopago, store and QR setup under mercadopago-sync, and Point terminals and
 * their orders under mercadopago/point. The class keeps no state of its own and does not enforce
 * any order between calls.
 */
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{

public class MercadoPagoBlazorService : BaseApiService, IMercadoPagoBlazorService
{
    public MercadoPagoBlazorService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    /// <summary>
    /// The POS id goes in the query string and the order goes in the JSON body. Deleting that POS's
    /// order uses the path form in DeleteQROrderAsync below.
    /// </summary>
    public async Task<ServiceResponse<SaveMercadoPagoQROrderResponse>> SaveQROrderAsync(SaveMercadoPagoQROrderRequest request, string externalPosId, CancellationToken cancellationToken = default)
    {
        return await PostAsync<SaveMercadoPagoQROrderResponse>($"mercadopago/qr-order?externalPosId={externalPosId}", request, cancellationToken);
    }

    public async Task<ServiceResponse<DeleteMercadoPagoQROrderResponse>> DeleteQROrderAsync(string externalPosId, CancellationToken cancellationToken = default)
    {
        return await DeleteAsync<DeleteMercadoPagoQROrderResponse>($"mercadopago/qr-order/{externalPosId}", cancellationToken);
    }

    public async Task<ServiceResponse<GetMercadoPagoPaymentResponse>> GetPaymentAsync(long paymentId, CancellationToken cancellationToken = default)
    {
        return await GetAsync<GetMercadoPagoPaymentResponse>($"mercadopago/payment/{paymentId}", cancellationToken);
    }

    /// <summary>
    /// Both sync calls post with no body, so the id in the path is the whole input, and the reply
    /// comes back as a plain string.
    /// </summary>
    public async Task<ServiceResponse<string>> SyncStoreAsync(Guid warehouseId, CancellationToken ct = default)
    {
        return await PostAsync<string>($"mercadopago-sync/store/{warehouseId}", null, ct);
    }

    public async Task<ServiceResponse<string>> GenerateQrAsync(Guid posId, CancellationToken ct = default)
    {
        return await PostAsync<string>($"mercadopago-sync/qr/{posId}", null, ct);
    }

    /// <summary>
    /// Looks a payment up by an external reference string instead of the numeric payment id, and
    /// returns the same response type as GetPaymentAsync.
    /// </summary>
    public async Task<ServiceResponse<GetMercadoPagoPaymentResponse>> GetPaymentStatusByExternalReferenceAsync(string externalReference, CancellationToken ct = default)
    {
        return await GetAsync<GetMercadoPagoPaymentResponse>($"mercadopago/payment/status/{externalReference}", ct);
    }

    public async Task<ServiceResponse<Syrilix.Shared.Models.Payment.GetMercadoPagoAccountResponse>> GetAccountInfoAsync(CancellationToken ct = default)
    {
        return await GetAsync<Syrilix.Shared.Models.Payment.GetMercadoPagoAccountResponse>($"mercadopago/dashboard/account", ct);
    }

    public async Task<ServiceResponse<PagedResult<Syrilix.Shared.Models.Payment.MercadoPagoPaymentItem>>> GetRecentPaymentsAsync(Syrilix.Shared.Models.Payment.SearchMercadoPagoPaymentsRequest rq, CancellationToken ct = default)
    {
        // Paging values are always sent, and the three filters are added only when set. For
        // PageIndex 0, PageSize 20 and Status "in process", the URL ends
        // ?pageIndex=0&pageSize=20&status=in%20process.
        var url = $"mercadopago/dashboard/payments?pageIndex={rq.PageIndex}&pageSize={rq.PageSize}";
        // Dates are formatted with milliseconds and a literal Z appended, with no time-zone
        // conversion here. The result is then escaped, so its colons are sent as %3A.
        if (rq.DateFrom.HasValue) url += $"&dateFrom={Uri.EscapeDataString(rq.DateFrom.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'"))}";
        if (rq.DateTo.HasValue) url += $"&dateTo={Uri.EscapeDataString(rq.DateTo.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff'Z'"))}";
        if (!string.IsNullOrEmpty(rq.Status)) url += $"&status={Uri.EscapeDataString(rq.Status)}";

        return await GetAsync<PagedResult<Syrilix.Shared.Models.Payment.MercadoPagoPaymentItem>>(url, ct);
    }

    public async Task<ServiceResponse<bool>> RefundPaymentAsync(long paymentId, string reason, CancellationToken ct = default)
    {
        // The reason is wrapped in an anonymous object so it serializes as a JSON body with a
        // single Reason property.
        var body = new { Reason = reason };
        return await PostAsync<bool>($"mercadopago/payments/{paymentId}/refund", body, ct);
    }

    public async Task<ServiceResponse<List<PointTerminalDto>>> GetPointTerminalsAsync(Guid? companyId = null, CancellationToken ct = default)
    {
        // The companyId filter is added only when a value is given; with null the bare route is
        // requested.
        var url = companyId.HasValue ? $"mercadopago/point/terminals?companyId={companyId.Value}" : $"mercadopago/point/terminals";
        return await GetAsync<List<PointTerminalDto>>(url, ct);
    }

    public async Task<ServiceResponse<ValidatePointTerminalResponse>> ValidatePointTerminalAsync(ValidatePointTerminalRequest rq, CancellationToken ct = default)
    {
        return await PostAsync<ValidatePointTerminalResponse>($"mercadopago/point/terminals/validate", rq, ct);
    }

    public async Task<ServiceResponse<bool>> SetPointOperatingModeAsync(ChangePointOperatingModeRequest rq, CancellationToken ct = default)
    {
        return await PostAsync<bool>($"mercadopago/point/terminals/mode", rq, ct);
    }

    public async Task<ServiceResponse<SavePointOrderResponse>> SavePointOrderAsync(SavePointOrderRequest rq, CancellationToken ct = default)
    {
        return await PostAsync<SavePointOrderResponse>($"mercadopago/point/order", rq, ct);
    }

    public async Task<ServiceResponse<GetPointOrderStatusResponse>> GetPointOrderStatusAsync(string orderId, Guid? companyId = null, CancellationToken ct = default)
    {
        // The order id is escaped because it forms a path segment, so a value like a/b becomes
        // a%2Fb instead of adding a segment. companyId follows the same optional rule as in
        // GetPointTerminalsAsync.
        var url = companyId.HasValue ? $"mercadopago/point/order/{Uri.EscapeDataString(orderId)}?companyId={companyId.Value}" : $"mercadopago/point/order/{Uri.EscapeDataString(orderId)}";
        return await GetAsync<GetPointOrderStatusResponse>(url, ct);
    }

    public async Task<ServiceResponse<bool>> CancelPointOrderAsync(CancelPointOrderRequest rq, CancellationToken ct = default)
    {
        return await PostAsync<bool>($"mercadopago/point/order/cancel", rq, ct);
    }
}
}
