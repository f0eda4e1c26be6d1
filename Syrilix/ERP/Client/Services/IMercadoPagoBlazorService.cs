using System;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.Payment;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Blazor client service for interacting with MercadoPago controllers.
    /// </summary>
    public interface IMercadoPagoBlazorService
    {
        /// <summary>
        /// Creates or updates a QR order.
        /// </summary>
        Task<ServiceResponse<SaveMercadoPagoQROrderResponse>> SaveQROrderAsync(SaveMercadoPagoQROrderRequest request, string externalPosId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Deletes a QR order.
        /// </summary>
        Task<ServiceResponse<DeleteMercadoPagoQROrderResponse>> DeleteQROrderAsync(string externalPosId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the status of a payment.
        /// </summary>
        Task<ServiceResponse<GetMercadoPagoPaymentResponse>> GetPaymentAsync(long paymentId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Syncs the store information with MercadoPago.
        /// </summary>
        Task<ServiceResponse<string>> SyncStoreAsync(Guid warehouseId, CancellationToken ct = default);

        /// <summary>
        /// Generates a QR code image for a POS.
        /// </summary>
        Task<ServiceResponse<string>> GenerateQrAsync(Guid posId, CancellationToken ct = default);

        /// <summary>
        /// Gets payment status by external reference ID.
        /// </summary>
        Task<ServiceResponse<GetMercadoPagoPaymentResponse>> GetPaymentStatusByExternalReferenceAsync(string externalReference, CancellationToken ct = default);

        /// <summary>
        /// Gets the account details, balances, and status of the default MercadoPago integration connection.
        /// </summary>
        Task<ServiceResponse<GetMercadoPagoAccountResponse>> GetAccountInfoAsync(CancellationToken ct = default);

        /// <summary>
        /// Gets recent payment collections for the connected MercadoPago account.
        /// </summary>
        /// <param name="rq">Filtering criteria.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Paginated list of payment records.</returns>
        Task<ServiceResponse<PagedResult<MercadoPagoPaymentItem>>> GetRecentPaymentsAsync(SearchMercadoPagoPaymentsRequest rq, CancellationToken ct = default);

        /// <summary>
        /// Refunds an approved MercadoPago payment.
        /// </summary>
        /// <param name="paymentId">Payment ID.</param>
        /// <param name="reason">Cancellation motive.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Refund result.</returns>
        Task<ServiceResponse<bool>> RefundPaymentAsync(long paymentId, string reason, CancellationToken ct = default);

        /// <summary>
        /// Gets the list of available MercadoPago point terminals.
        /// </summary>
        Task<ServiceResponse<System.Collections.Generic.List<Syrilix.ERP.Models.Payment.PointTerminalDto>>> GetPointTerminalsAsync(Guid? companyId = null, CancellationToken ct = default);

        /// <summary>
        /// Validates a MercadoPago Point device credentials.
        /// </summary>
        Task<ServiceResponse<Syrilix.ERP.Models.Payment.ValidatePointTerminalResponse>> ValidatePointTerminalAsync(Syrilix.ERP.Models.Payment.ValidatePointTerminalRequest rq, CancellationToken ct = default);

        /// <summary>
        /// Sets the operating mode (STANDALONE or PDV) of a MercadoPago point terminal.
        /// </summary>
        Task<ServiceResponse<bool>> SetPointOperatingModeAsync(Syrilix.ERP.Models.Payment.ChangePointOperatingModeRequest rq, CancellationToken ct = default);

        /// <summary>
        /// Creates a point-of-sale payment order on a MercadoPago point device.
        /// </summary>
        Task<ServiceResponse<Syrilix.ERP.Models.Payment.SavePointOrderResponse>> SavePointOrderAsync(Syrilix.ERP.Models.Payment.SavePointOrderRequest rq, CancellationToken ct = default);

        /// <summary>
        /// Queries the status of an existing point-of-sale order.
        /// </summary>
        Task<ServiceResponse<Syrilix.ERP.Models.Payment.GetPointOrderStatusResponse>> GetPointOrderStatusAsync(string orderId, Guid? companyId = null, CancellationToken ct = default);

        /// <summary>
        /// Cancels an in-progress or pending point-of-sale order on a point device.
        /// </summary>
        Task<ServiceResponse<bool>> CancelPointOrderAsync(Syrilix.ERP.Models.Payment.CancelPointOrderRequest rq, CancellationToken ct = default);
    }
}
