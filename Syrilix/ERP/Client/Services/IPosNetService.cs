/*
 * Contract for card-terminal and QR charges; none of its methods accepts a CancellationToken.
 */
using System.Threading.Tasks;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Service for card terminal and QR payment operations.
    /// </summary>
    public interface IPosNetService
    {
        Task<ServiceResponse<PosNetTransactionResponse>> IniciarTransaccionAsync(decimal monto, string label = "");
        Task<ServiceResponse<bool>> CancelarTransaccionAsync();
        Task<ServiceResponse<PosNetStatus>> ConsultarEstadoAsync();
        /// <summary>
        /// paymentMethodType and subnetAcquirerId are optional and default to null.
        /// CheckTerminalStatus takes the OrderId this call returns.
        /// </summary>
        Task<ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>> InitiateTerminalPayment(decimal amount, string label, string paymentMethodType = null, string subnetAcquirerId = null);
        Task<ServiceResponse<Syrilix.ERP.Models.Payment.PosNetTerminalResponse>> CheckTerminalStatus(string orderId);
    }
}
