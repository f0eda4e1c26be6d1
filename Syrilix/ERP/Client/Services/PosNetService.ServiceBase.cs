using Syrilix.Shared.Models;
using Microsoft.Extensions.Configuration;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service for MercadoPago Point/QR operations in the Client layer.
    /// </summary>
    public class PosNetService : ServiceBase, IPosNetService
    {
        private readonly HttpClient _httpClient;

        public PosNetService(HttpClient http, IConfiguration config) : base(http, config)
        {
            _httpClient = http;
        }

        /// <summary>
        /// Verifica si se debe delegar el cobro al driver nativo Android Kotlin MAUI.
        /// </summary>
        private bool ShouldDelegateToNativeKotlin()
        {
#if MAUI_PLATFORM
            return true;
#else
            return false;
#endif
        }

        public async Task<ServiceResponse<PosNetTransactionResponse>> IniciarTransaccionAsync(decimal monto, string label = "")
        {
            if (ShouldDelegateToNativeKotlin())
            {
                return new ServiceResponse<PosNetTransactionResponse>(
                    success: false,
                    title: "Cobro Posnet Nativo",
                    message: "El cobro fue delegado exitosamente al driver de Kotlin PosnetBackgroundProcessor del sistema operativo.",
                    code: "200");
            }

            try
            {
                var response = await _http.PostAsJsonAsync($"{GetApiPrefix()}/payments/qr", new
                {
                    Monto = monto,
                    Label = label
                });
                return await HandleResponse<PosNetTransactionResponse>(response);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<PosNetTransactionResponse>(success: false, message: ex.Message, code: "500");
            }
        }

        public async Task<ServiceResponse<bool>> CancelarTransaccionAsync()
        {
            try
            {
                var response = await _http.PostAsJsonAsync($"{GetApiPrefix()}/payments/posnet/cancel", new { });
                return await HandleResponse<bool>(response);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>(success: false, message: ex.Message, code: "500");
            }
        }

        public async Task<ServiceResponse<PosNetStatus>> ConsultarEstadoAsync()
        {
            try
            {
                var response = await _http.GetAsync($"{GetApiPrefix()}/payments/posnet/status");
                return await HandleResponse<PosNetStatus>(response);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<PosNetStatus>(success: false, message: ex.Message, code: "500");
            }
        }

        /// <summary>
        /// Inicia un cobro por Point Device de MercadoPago.
        /// </summary>
        public async Task<ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>> InitiateTerminalPayment(
            decimal amount,
            string label,
            string paymentMethodType = null,
            string subnetAcquirerId = null)
        {
            var response = await _httpClient.PostAsJsonAsync($"{GetApiPrefix()}/payments/point/orders", new
            {
                Amount = amount,
                ExternalReference = $"POS_{DateTime.Now.ToString("yyyyMMddHHmmss")}"
            });

            if (response.IsSuccessStatusCode)
            {
                // El API devuelve un SavePointOrderResponse; lo mapeamos a PosNetTerminalResponse.
                var sp = await response.Content.ReadFromJsonAsync<Syrilix.ERP.Models.Payment.SavePointOrderResponse>();
                if (sp != null && sp.Success && !string.IsNullOrWhiteSpace(sp.OrderId))
                {
                    return new ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>(
                        success: true,
                        data: new Syrilix.ERP.Models.Payment.PosNetTerminalResponse { OrderId = sp.OrderId });
                }
            }

            return new ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>(
                success: false,
                title: "Error de Cobro Point",
                message: "No se pudo iniciar el cobro por Point Device.",
                code: "500");
        }

        /// <summary>
        /// Consulta el estado de un cobro por Point Device.
        /// </summary>
        public async Task<ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>> CheckTerminalStatus(string orderId)
        {
            var response = await _httpClient.GetAsync($"{GetApiPrefix()}/payments/point/orders?orderId={System.Net.WebUtility.UrlEncode(orderId)}");

            if (response.IsSuccessStatusCode)
            {
                var status = await response.Content.ReadFromJsonAsync<Syrilix.ERP.Models.Payment.GetPointOrderStatusResponse>();
                if (status != null && status.Success && status.Status != null)
                {
                    string mappedStatus = status.Status switch
                    {
                        "FINISHED" => "approved",
                        "ERROR" => "rejected",
                        "CANCELED" => "rejected",
                        _ => "pending"
                    };

                    return new ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>(
                        success: true,
                        data: new Syrilix.ERP.Models.Payment.PosNetTerminalResponse
                        {
                            Status = mappedStatus,
                            PaymentId = status.PaymentId,
                            PaidAt = status.PaidAt
                        });
                }
            }

            return new ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>(
                success: false,
                title: "Error de Estado Point",
                message: "No se pudo obtener el estado del cobro por Point Device.",
                code: "500");
        }
    }
}
