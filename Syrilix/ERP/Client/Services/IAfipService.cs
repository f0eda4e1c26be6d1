/*
 * Client contract for AFIP tax services. It covers taxpayer and invoice consultation, reference
 * catalogues such as document types, IVA rates, receptor IVA conditions and currencies,
 * certificate preparation, generation and validation, and a connection test. Every member returns
 * a ServiceResponse wrapper and accepts an optional cancellation token.
 */
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.Shared.Models;
using Syrilix.Shared.AFIP.DTOs;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Syrilix.ERP.Client.Services
{
    public interface IAfipService
    {
        Task<ServiceResponse<ConsultTaxpayerResponse>> ConsultTaxpayerAsync(ConsultTaxpayerRequest request, CancellationToken ct = default);
        Task<ServiceResponse<GetDocumentTypesResponse>> GetDocumentTypesAsync(CancellationToken ct = default);
        Task<ServiceResponse<GetIvaRatesResponse>> GetIvaRatesAsync(CancellationToken ct = default);
        Task<ServiceResponse<GetCondicionIvaReceptorsResponse>> GetCondicionIvaReceptorsAsync(CancellationToken ct = default);
        Task<ServiceResponse<GetCurrenciesResponse>> GetCurrenciesAsync(CancellationToken ct = default);
        Task<ServiceResponse<GenerateCertificateResponse>> PrepareCertificateAsync(GenerateCertificateRequest request, CancellationToken ct = default);
        /// <summary>
        /// Validation is keyed by CUIT with an optional company id. This form returns only a pass
        /// or fail flag, while the detailed form below returns a full ValidateCertificateResponse.
        /// </summary>
        Task<ServiceResponse<bool>> ValidateCertificateAsync(string cuit, Guid? companyId = null, CancellationToken ct = default);
        Task<ServiceResponse<ValidateCertificateResponse>> ValidateCertificateDetailedAsync(string cuit, Guid? companyId = null, CancellationToken ct = default);

        /// <summary>
        /// Combines a taxpayer consultation with client creation and returns the saved client's
        /// response rather than the taxpayer data.
        /// </summary>
        Task<ServiceResponse<SaveClientResponse>> ConsultAndCreateClientAsync(ConsultTaxpayerRequest request, CancellationToken ct = default);
        Task<ServiceResponse<GenerateCertificateResponse>> GenerateCertificateAsync(GenerateCertificateRequest request, CancellationToken ct = default);
        Task<ServiceResponse<ConnectionTestResponse>> RunConnectionTestAsync(CancellationToken ct = default);
        Task<ServiceResponse<ConsultInvoiceResponse>> ConsultInvoiceAsync(ConsultInvoiceRequest request, CancellationToken ct = default);
    }
}
