/*
 * Drives a card-terminal payment from the client in two styles. IniciarTransaccionAsync runs a
 * timed sequence that moves the shared _status field through WaitingCard, Processing and Completed
 * over about four seconds, then returns a fixed approved result. ConsultarEstadoAsync and
 * CancelarTransaccionAsync read and set that same field. InitiateTerminalPayment and
 * CheckTerminalStatus instead call the posnet server routes directly on the injected HttpClient,
 * not through BaseApiService, and turn failures and exceptions into ServiceResponse errors.
 */
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Models;

using System.Net.Http.Json;
namespace Syrilix.ERP.Client.Services {
/// <summary>
/// Result of the timed transaction flow: approval flag, authorization code, masked card digits and
/// a message.
/// </summary>
public class PosNetTransactionResponse
{
    public bool Success { get; set; }
    public string AuthorizationCode { get; set; } = string.Empty;
    public string CardDigits { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
}

public class PosNetService : IPosNetService
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Last state set by this instance's calls. A poll through ConsultarEstadoAsync while
    /// IniciarTransaccionAsync is running sees whichever step it last reached.
    /// </summary>
    private PosNetStatus _status;

    public PosNetService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<ServiceResponse<PosNetTransactionResponse>> IniciarTransaccionAsync(decimal monto, string label = "")
    {
        var response = new ServiceResponse<PosNetTransactionResponse>();
        _status = PosNetStatus.WaitingCard;
        
        try 
        {
            await Task.Delay(2000); 
            _status = PosNetStatus.Processing;
            await Task.Delay(2000);
            _status = PosNetStatus.Completed;

            response.Data = new PosNetTransactionResponse { 
                Success = true, 
                AuthorizationCode = "MOCK123", 
                CardDigits = "**** 0000",
                Message = "Aprobado (Mock)" 
            };
        }
        catch (Exception ex)
        {
            _status = PosNetStatus.Error;
            response.AddError(ex.Message);
        }
        return response;
    }

    public Task<ServiceResponse<bool>> CancelarTransaccionAsync()
    {
        _status = PosNetStatus.Cancelled;
        return Task.FromResult(new ServiceResponse<bool>{ Data = true });
    }

    public Task<ServiceResponse<PosNetStatus>> ConsultarEstadoAsync()
    {
        return Task.FromResult(new ServiceResponse<PosNetStatus>{ Data = _status });
    }

    public async Task<ServiceResponse<PosNetTerminalResponse>> InitiateTerminalPayment(decimal amount, string label, string? paymentMethodType = null, string? subnetAcquirerId = null)
    {
        var response = new ServiceResponse<PosNetTerminalResponse>();
        try
        {
            // The external reference is SALE- followed by the current local tick count, so a tick
            // count of 638000000000000000 gives SALE-638000000000000000.
            var request = new PosNetTerminalRequest
            {
                Amount = amount,
                Description = label,
                ExternalReference = "SALE-" + DateTime.Now.Ticks.ToString(),
                PaymentMethodType = paymentMethodType,
                SubnetAcquirerId = subnetAcquirerId
            };

            // The response body is read without checking the HTTP status, so success is decided by
            // the Success field of whatever JSON comes back.
            var result = await (await _httpClient.PostAsJsonAsync("posnet/initiate-terminal-payment", request)).Content.ReadFromJsonAsync<PosNetTerminalResponse>();
            
            if (result != null && result.Success)
            {
                response.Data = result;
            }
            else
            {
                // A null body and Success false both end here. The server's ErrorMessage is used
                // when present, otherwise a fixed message.
                response.AddError(result?.ErrorMessage ?? "Error desconocido al iniciar terminal");
            }
        }
        catch (Exception ex)
        {
            response.AddError(ex.Message);
        }
        return response;
    }

    public async Task<ServiceResponse<PosNetTerminalResponse>> CheckTerminalStatus(string orderId)
    {
        var response = new ServiceResponse<PosNetTerminalResponse>();
        try
        {
            // GetFromJsonAsync throws on a non-success status code, and the catch below turns that
            // exception into an error entry.
            var result = await _httpClient.GetFromJsonAsync<PosNetTerminalResponse>($"posnet/check-terminal-status/{orderId}");
            if (result != null)
            {
                response.Data = result;
            }
            else
            {
                response.AddError("No se pudo obtener el estado");
            }
        }
        catch (Exception ex)
        {
            response.AddError(ex.Message);
        }
        return response;
    }

}
}
