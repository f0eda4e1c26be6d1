/*
 * Exposes the server's AFIP endpoints to the client as typed async calls. Each method maps to one
 * relative route and sends its request either as a POST body through PostAsync or as a GetAsync on
 * the route. It returns the base class's ServiceResponse as is, with no mapping or checks of its
 * own. The class keeps no state beyond what BaseApiService holds, and its calls can be made in any
 * order.
 */
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.Shared.AFIP.DTOs;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Implementación del cliente HTTP para las operaciones AFIP.
/// Envía todas las solicitudes vía BaseApiService.
/// </summary>
public class AfipService : BaseApiService, IAfipService
{
    /// <summary>
    /// Passes the HttpClient and auth state straight to BaseApiService. The class keeps no fields
    /// of its own.
    /// </summary>
    public AfipService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<ConsultTaxpayerResponse>> ConsultTaxpayerAsync(
        ConsultTaxpayerRequest request, CancellationToken ct = default)
    {
        return await PostAsync<ConsultTaxpayerResponse>("afip/consult-taxpayer", request, ct);
    }

    public async Task<ServiceResponse<GetDocumentTypesResponse>> GetDocumentTypesAsync(
        CancellationToken ct = default)
    {
        return await GetAsync<GetDocumentTypesResponse>("afip/document-types", ct);
    }

    public async Task<ServiceResponse<GetIvaRatesResponse>> GetIvaRatesAsync(
        CancellationToken ct = default)
    {
        return await GetAsync<GetIvaRatesResponse>("afip/iva-rates", ct);
    }

    public async Task<ServiceResponse<GetCondicionIvaReceptorsResponse>> GetCondicionIvaReceptorsAsync(
        CancellationToken ct = default)
    {
        return await GetAsync<GetCondicionIvaReceptorsResponse>("afip/condicion-iva-receptors", ct);
    }

    public async Task<ServiceResponse<GetCurrenciesResponse>> GetCurrenciesAsync(
        CancellationToken ct = default)
    {
        return await GetAsync<GetCurrenciesResponse>("afip/currencies", ct);
    }

    /// <summary>
    /// Takes the same request and response types as GenerateCertificateAsync but posts to a
    /// different route, prepare-certificate instead of generate-certificate.
    /// </summary>
    public async Task<ServiceResponse<GenerateCertificateResponse>> PrepareCertificateAsync(
        GenerateCertificateRequest request, CancellationToken ct = default)
    {
        return await PostAsync<GenerateCertificateResponse>("afip/prepare-certificate", request, ct);
    }

    public async Task<ServiceResponse<bool>> ValidateCertificateAsync(string cuit, Guid? companyId = null, CancellationToken ct = default)
    {
        // The companyId query is added only when the value is present and not Guid.Empty. For
        // example, null or Guid.Empty gives just "afip/validate-certificate/{cuit}". A real id
        // gives "?companyId=" followed by the Guid in its default hyphenated form.
        var query = companyId.HasValue && companyId.Value != Guid.Empty ? $"?companyId={companyId.Value}" : string.Empty;
        // Escaping keeps the cuit as a single path segment, so a "/" inside it is sent as "%2F"
        // and cannot add segments. A null cuit makes EscapeDataString throw before any request is
        // sent.
        return await GetAsync<bool>($"afip/validate-certificate/{Uri.EscapeDataString(cuit)}{query}", ct);
    }

    public async Task<ServiceResponse<ValidateCertificateResponse>> ValidateCertificateDetailedAsync(string cuit, Guid? companyId = null, CancellationToken ct = default)
    {
        // Builds the query with the same rule as ValidateCertificateAsync. Only the route and the
        // response type differ.
        var query = companyId.HasValue && companyId.Value != Guid.Empty ? $"?companyId={companyId.Value}" : string.Empty;
        return await GetAsync<ValidateCertificateResponse>($"afip/validate-certificate-detailed/{Uri.EscapeDataString(cuit)}{query}", ct);
    }

    public async Task<ServiceResponse<SaveClientResponse>> ConsultAndCreateClientAsync(
        ConsultTaxpayerRequest request, CancellationToken ct = default)
    {
        // Takes the same request as ConsultTaxpayerAsync but expects the saved client back, not
        // the taxpayer data.
        return await PostAsync<SaveClientResponse>("afip/consult-and-create-client", request, ct);
    }

    public async Task<ServiceResponse<GenerateCertificateResponse>> GenerateCertificateAsync(
        GenerateCertificateRequest request, CancellationToken ct = default)
    {
        return await PostAsync<GenerateCertificateResponse>("afip/generate-certificate", request, ct);
    }

    public async Task<ServiceResponse<ConnectionTestResponse>> RunConnectionTestAsync(
        CancellationToken ct = default)
    {
        // The endpoint gets an empty anonymous object as its POST body. The caller passes no input
        // except the cancellation token.
        return await PostAsync<ConnectionTestResponse>("afip/test-connection", new { }, ct);
    }

    public async Task<ServiceResponse<ConsultInvoiceResponse>> ConsultInvoiceAsync(
        ConsultInvoiceRequest request, CancellationToken ct = default)
    {
        return await PostAsync<ConsultInvoiceResponse>("afip/consult-invoice", request, ct);
    }
}
