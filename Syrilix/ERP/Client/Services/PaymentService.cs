/*
 * Client for the payment endpoints behind IMercadoPagoBlazorService. Each method builds a URL
 * under GetApiPrefix() + "/payments", sends a single request through the inherited _http client,
 * and turns the reply into a ServiceResponse through the inherited HandleResponse<T>. Exceptions,
 * cancellation included, are caught and returned instead of thrown. Three route families are used:
 * QR orders keyed by external POS id, a shared integration route whose action is chosen by flag
 * parameters in the query string, and point-terminal routes. SyncStoreAsync is the one method that
 * chains calls: it reads the integration first and posts a modified copy back.
 */
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.Constants;
using Syrilix.Shared.Models.System;
using Microsoft.Extensions.Configuration;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service for interacting with PaymentController endpoints via HTTP.
    /// </summary>
    public class PaymentService : ServiceBase, IMercadoPagoBlazorService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentService"/> class.
        /// </summary>
        /// <param name="http">The HTTP client instance.</param>
        /// <param name="config">The application configuration.</param>
        public PaymentService(HttpClient http, IConfiguration config)
            : base(http, config)
        {
        }

        /// <summary>
        /// Creates or updates a QR order.
        /// </summary>
        /// <param name="request">QR order creation details.</param>
        /// <param name="externalPosId">External POS identifier.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Service response indicating success or failure.</returns>
        public async Task<ServiceResponse<SaveMercadoPagoQROrderResponse>> SaveQROrderAsync(
            SaveMercadoPagoQROrderRequest request,
            string externalPosId,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Save and delete target the same URL; only the verb (POST here, DELETE in
                // DeleteQROrderAsync) selects the action.
                string url = $"{GetApiPrefix()}/payments/mercadopago/qr/{externalPosId}";
                var response = await _http.PostAsJsonAsync(url, request, cancellationToken);
                return await HandleResponse<SaveMercadoPagoQROrderResponse>(response, cancellationToken);
            }
            catch (Exception ex)
            {
                // These first three methods fill both title and code. The message repeats the
                // error code ahead of the exception text, giving "<code>: <exception message>".
                return new ServiceResponse<SaveMercadoPagoQROrderResponse>(
                    success: false,
                    title: SystemListNames.Payment + " " + SystemMessages.CommunicationError,
                    message: SystemErrorCodes.InternalServerError + ": " + ex.Message,
                    code: SystemErrorCodes.InternalServerError);
            }
        }

        /// <summary>
        /// Deletes a QR order.
        /// </summary>
        /// <param name="externalPosId">External POS identifier.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Service response indicating success or failure.</returns>
        public async Task<ServiceResponse<DeleteMercadoPagoQROrderResponse>> DeleteQROrderAsync(
            string externalPosId,
            CancellationToken cancellationToken = default)
        {
            try
            {
                string url = $"{GetApiPrefix()}/payments/mercadopago/qr/{externalPosId}";
                var response = await _http.DeleteAsync(url, cancellationToken);
                return await HandleResponse<DeleteMercadoPagoQROrderResponse>(response, cancellationToken);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<DeleteMercadoPagoQROrderResponse>(
                    success: false,
                    title: SystemListNames.Payment + " " + SystemMessages.CommunicationError,
                    message: SystemErrorCodes.InternalServerError + ": " + ex.Message,
                    code: SystemErrorCodes.InternalServerError);
            }
        }

        /// <summary>
        /// Gets the status of a payment.
        /// </summary>
        /// <param name="paymentId">Payment identifier.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Service response indicating success or failure.</returns>
        public async Task<ServiceResponse<GetMercadoPagoPaymentResponse>> GetPaymentAsync(
            long paymentId,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // paymentId is a long, so it needs no escaping in the path.
                string url = $"{GetApiPrefix()}/payments/mercadopago/payment/{paymentId}";
                var response = await _http.GetAsync(url, cancellationToken);
                return await HandleResponse<GetMercadoPagoPaymentResponse>(response, cancellationToken);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<GetMercadoPagoPaymentResponse>(
                    success: false,
                    title: SystemListNames.Payment + " " + SystemMessages.CommunicationError,
                    message: SystemErrorCodes.InternalServerError + ": " + ex.Message,
                    code: SystemErrorCodes.InternalServerError);
            }
        }

        public async Task<ServiceResponse<string>> SyncStoreAsync(Guid warehouseId, CancellationToken ct = default)
        {
            try
            {
                // Derives a short POS id from the warehouse: the Guid in "N" form (32 hex digits,
                // no hyphens), cut to its first 12 characters and upper-cased. Example:
                // 0a1b2c3d-4e5f-6a7b-8c9d-0e1f2a3b4c5d becomes 0A1B2C3D4E5F. The same warehouse
                // therefore always maps to the same POS id.
                var posId = warehouseId.ToString("N").Substring(0, 12).ToUpperInvariant();
                // This URL is used twice, query string included: first for the GET that loads the
                // warehouse's integration, then for the POST at the end.
                var url = $"{GetApiPrefix()}/payments/integration?GetPos=true&WarehouseId={warehouseId}";
                // GetFromJsonAsync throws on a non-success status, so such replies end in the
                // catch. A null result comes from a JSON null body.
                var res = await _http.GetFromJsonAsync<GetPaymentIntegrationResponse>(url, ct);
                // Stops before posting when nothing came back or the server flagged failure. The
                // reply sets only a message, leaving the other fields to the constructor's
                // defaults.
                if (res == null || !res.Success) return new ServiceResponse<string>(message: "No se pudo sincronizar la sucursal.");

                // Copies the fetched integration field by field, except that Provider is fixed to
                // the MercadoPago constant and ProviderPosId is replaced by the derived posId.
                var request = new SavePaymentIntegrationRequest
                {
                    Id = res.Id,
                    Provider = BillingDataConstants.PaymentProvidersMercadoPago,
                    BranchName = res.BranchName,
                    CommercialName = res.CommercialName,
                    Category = res.Category,
                    ProviderStoreId = res.ProviderStoreId,
                    ProviderPosId = posId,
                    ProviderAccessToken = res.ProviderAccessToken,
                    CompanyId = res.CompanyId,
                    WarehouseId = res.WarehouseId,
                    PointTerminalId = res.PointTerminalId,
                    Inactive = res.Inactive
                };

                // The write goes to the same route as the read, and HandleResponse<string> reads
                // the reply.
                var response = await _http.PostAsJsonAsync(url, request, ct);
                return await HandleResponse<string>(response, ct);
            }
            catch (Exception ex)
            {
                // Failures here carry only a message, unlike the QR methods above, which also set
                // title and code.
                return new ServiceResponse<string>(message: ex.Message);
            }
        }

        public async Task<ServiceResponse<string>> GenerateQrAsync(Guid posId, CancellationToken ct = default)
        {
            try
            {
                // posId becomes the Id parameter, and GenerateQr=true in the query selects the
                // action on the shared integration route.
                var url = $"{GetApiPrefix()}/payments/integration?GenerateQr=true&Id={posId}";
                // The body is an empty anonymous object, serialized as {}; everything the call
                // needs is in the URL.
                var response = await _http.PostAsJsonAsync(url, new { }, ct);
                return await HandleResponse<string>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<string>(message: ex.Message);
            }
        }

        public async Task<ServiceResponse<GetMercadoPagoPaymentResponse>> GetPaymentStatusByExternalReferenceAsync(string externalReference, CancellationToken ct = default)
        {
            try
            {
                // The reference is escaped so that characters such as '&' or spaces stay inside
                // the parameter. A null reference makes Uri.EscapeDataString throw, which ends in
                // the catch.
                var url = $"{GetApiPrefix()}/payments/integration?GetPaymentStatus=true&ExternalReference={Uri.EscapeDataString(externalReference)}";
                var response = await _http.GetAsync(url, ct);
                return await HandleResponse<GetMercadoPagoPaymentResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<GetMercadoPagoPaymentResponse>(message: ex.Message);
            }
        }

        /// <summary>
        /// Gets the account details, balances, and connection status of the default MercadoPago integration.
        /// </summary>
        public async Task<ServiceResponse<GetMercadoPagoAccountResponse>> GetAccountInfoAsync(CancellationToken ct = default)
        {
            try
            {
                // Only the GetAccountInfo flag is sent; no company or warehouse is named.
                var url = $"{GetApiPrefix()}/payments/integration?GetAccountInfo=true";
                var response = await _http.GetAsync(url, ct);
                return await HandleResponse<GetMercadoPagoAccountResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<GetMercadoPagoAccountResponse>(message: ex.Message);
            }
        }

        /// <summary>
        /// Gets recent payment operations for the authenticated MercadoPago account.
        /// </summary>
        /// <param name="rq">Filter parameters.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Paginated payment records.</returns>
        public async Task<ServiceResponse<Syrilix.Shared.Models.PagedResult<Syrilix.Shared.Models.Payment.MercadoPagoPaymentItem>>> GetRecentPaymentsAsync(Syrilix.Shared.Models.Payment.SearchMercadoPagoPaymentsRequest rq, CancellationToken ct = default)
        {
            try
            {
                // Page, PageSize, OrderBy and OrderDescending are always sent. OrderBy is escaped,
                // so a null OrderBy throws and returns the catch's failure. Example: Page=1,
                // PageSize=10, OrderBy="date", OrderDescending=true, Status="approved" gives
                // "…/payments/mercadopago/payments?Page=1&PageSize=10&OrderBy=date&OrderDescending=True&Status=approved".
                var url = $"{GetApiPrefix()}/payments/mercadopago/payments?Page={rq.Page}&PageSize={rq.PageSize}&OrderBy={Uri.EscapeDataString(rq.OrderBy)}&OrderDescending={rq.OrderDescending}";
                // Status is added only when non-empty, so an empty string and null both mean no
                // status filter.
                if (!string.IsNullOrEmpty(rq.Status))
                {
                    url += $"&Status={Uri.EscapeDataString(rq.Status)}";
                }
                // Both date bounds are optional and independent of each other; each is written in
                // the "O" round-trip format.
                if (rq.BeginDate.HasValue)
                {
                    url += $"&BeginDate={rq.BeginDate.Value:O}";
                }
                if (rq.EndDate.HasValue)
                {
                    url += $"&EndDate={rq.EndDate.Value:O}";
                }
                // The request goes out only after every optional filter has been appended.
                var response = await _http.GetAsync(url, ct);
                return await HandleResponse<Syrilix.Shared.Models.PagedResult<Syrilix.Shared.Models.Payment.MercadoPagoPaymentItem>>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<Syrilix.Shared.Models.PagedResult<Syrilix.Shared.Models.Payment.MercadoPagoPaymentItem>>(message: ex.Message);
            }
        }

        /// <summary>
        /// Refunds an approved MercadoPago payment.
        /// </summary>
        /// <param name="paymentId">Payment ID.</param>
        /// <param name="reason">Cancellation motive.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Refund result response.</returns>
        public async Task<ServiceResponse<bool>> RefundPaymentAsync(long paymentId, string reason, CancellationToken ct = default)
        {
            try
            {
                // A null reason is replaced by a fixed default text, while an empty string is sent
                // as given. The reason travels escaped in the query, not in the body.
                var url = $"{GetApiPrefix()}/payments/mercadopago/payment/{paymentId}/refund?reason={Uri.EscapeDataString(reason ?? "Reembolso solicitado por el usuario")}";
                // The body is an empty {}; paymentId and reason are both in the URL.
                var response = await _http.PostAsJsonAsync(url, new { }, ct);
                return await HandleResponse<bool>(response, ct);
            }
            catch (Exception ex)
            {
                // Boolean results set success: false explicitly, as SetPointOperatingModeAsync and
                // CancelPointOrderAsync also do. The other methods from SyncStoreAsync onward pass
                // only the message.
                return new ServiceResponse<bool>(success: false, message: ex.Message);
            }
        }

        public async Task<ServiceResponse<System.Collections.Generic.List<Syrilix.ERP.Models.Payment.PointTerminalDto>>> GetPointTerminalsAsync(Guid? companyId = null, CancellationToken ct = default)
        {
            try
            {
                var url = $"{GetApiPrefix()}/payments/point/terminals";
                // companyId is the only optional parameter here, so it opens the query with '?'.
                // When it is null, no company parameter is sent.
                if (companyId.HasValue) url += $"?companyId={companyId}";
                var response = await _http.GetAsync(url, ct);
                return await HandleResponse<System.Collections.Generic.List<Syrilix.ERP.Models.Payment.PointTerminalDto>>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<System.Collections.Generic.List<Syrilix.ERP.Models.Payment.PointTerminalDto>>(message: ex.Message);
            }
        }

        /// <summary>
        /// Terminal validation posts the request unchanged and reads a typed
        /// ValidatePointTerminalResponse.
        /// </summary>
        public async Task<ServiceResponse<Syrilix.ERP.Models.Payment.ValidatePointTerminalResponse>> ValidatePointTerminalAsync(Syrilix.ERP.Models.Payment.ValidatePointTerminalRequest rq, CancellationToken ct = default)
        {
            try
            {
                var url = $"{GetApiPrefix()}/payments/point/terminals/validate";
                var response = await _http.PostAsJsonAsync(url, rq, ct);
                return await HandleResponse<Syrilix.ERP.Models.Payment.ValidatePointTerminalResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<Syrilix.ERP.Models.Payment.ValidatePointTerminalResponse>(message: ex.Message);
            }
        }

        public async Task<ServiceResponse<bool>> SetPointOperatingModeAsync(Syrilix.ERP.Models.Payment.ChangePointOperatingModeRequest rq, CancellationToken ct = default)
        {
            try
            {
                var url = $"{GetApiPrefix()}/payments/point/terminals/operating-mode";
                // The operating-mode change is the one call in this class sent with PUT.
                var response = await _http.PutAsJsonAsync(url, rq, ct);
                return await HandleResponse<bool>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>(success: false, message: ex.Message);
            }
        }

        public async Task<ServiceResponse<Syrilix.ERP.Models.Payment.SavePointOrderResponse>> SavePointOrderAsync(Syrilix.ERP.Models.Payment.SavePointOrderRequest rq, CancellationToken ct = default)
        {
            try
            {
                // Creating an order and cancelling one (CancelPointOrderAsync) both POST to this
                // same URL; they differ only in the request object sent.
                var url = $"{GetApiPrefix()}/payments/point/orders";
                var response = await _http.PostAsJsonAsync(url, rq, ct);
                return await HandleResponse<Syrilix.ERP.Models.Payment.SavePointOrderResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<Syrilix.ERP.Models.Payment.SavePointOrderResponse>(message: ex.Message);
            }
        }

        public async Task<ServiceResponse<Syrilix.ERP.Models.Payment.GetPointOrderStatusResponse>> GetPointOrderStatusAsync(string orderId, Guid? companyId = null, CancellationToken ct = default)
        {
            try
            {
                // orderId opens the query, so companyId follows with '&'. A null orderId makes
                // Uri.EscapeDataString throw and ends in the catch.
                var url = $"{GetApiPrefix()}/payments/point/orders?orderId={Uri.EscapeDataString(orderId)}";
                if (companyId.HasValue) url += $"&companyId={companyId}";
                var response = await _http.GetAsync(url, ct);
                return await HandleResponse<Syrilix.ERP.Models.Payment.GetPointOrderStatusResponse>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<Syrilix.ERP.Models.Payment.GetPointOrderStatusResponse>(message: ex.Message);
            }
        }

        public async Task<ServiceResponse<bool>> CancelPointOrderAsync(Syrilix.ERP.Models.Payment.CancelPointOrderRequest rq, CancellationToken ct = default)
        {
            try
            {
                var url = $"{GetApiPrefix()}/payments/point/orders";
                // Same POST route as SavePointOrderAsync; only the CancelPointOrderRequest body
                // tells the two calls apart.
                var response = await _http.PostAsJsonAsync(url, rq, ct);
                return await HandleResponse<bool>(response, ct);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>(success: false, message: ex.Message);
            }
        }
    }
}
