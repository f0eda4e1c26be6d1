using Syrilix.ERP.Models.Email;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using System.Net.Http.Json;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Email;

/// <summary>
/// Serviço para envio de emails através da API
/// </summary>
public class EmailClientService : IEmailClientService
{
    private HttpClient ws;

    public EmailClientService(HttpClient http)
    {
        ws = http;
    }

    /// <summary>
    /// Envia um email simples com corpo em HTML ou texto simples
    /// </summary>
    public async Task<ServiceResponse<bool>> SendEmailAsync(SendEmailRequest request, CancellationToken ct = default)
    {
        var rs = await ws.PostAsJsonAsync("Email/send", request, ct);
        var sr = rs.Content.Headers.ContentType?.MediaType == "application/json" ? await rs.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct) : null;
        if (sr == null)
        {
            sr = new ServiceResponse<bool>();
            sr.AddError(Err.ResponseProcessingError);
        }
        return sr;
    }

    /// <summary>
    /// Envia um documento (PDF) por email com corpo personalizado
    /// </summary>
    public async Task<ServiceResponse<bool>> SendDocumentEmailAsync(SendDocumentEmailRequest request, CancellationToken ct = default)
    {
        var rs = await ws.PostAsJsonAsync("Email/send-document", request, ct);
        var sr = rs.Content.Headers.ContentType?.MediaType == "application/json" ? await rs.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct) : null;
        if (sr == null)
        {
            sr = new ServiceResponse<bool>();
            sr.AddError(Err.ResponseProcessingError);
        }
        return sr;
    }
}
