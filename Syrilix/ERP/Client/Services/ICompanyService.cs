using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Security.Authentication;
using System.Net.Http;
using Syrilix.ERP.Models.Store;

namespace Syrilix.ERP.Client.Services
{
/// <summary>
/// Service for company operations in the Client layer.
/// Handles search, CRUD, and file uploads for companies.
/// </summary>
public interface ICompanyService
{
/// <summary>
/// Searches companies based on filter criteria.
/// </summary>
/// <param name="request">Search parameters.</param>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse with paged list of companies.</returns>
Task<ServiceResponse<PagedResult<CompanyItem>>> SearchCompaniesAsync(SearchCompanyRequest request, CancellationToken ct = default);

/// <summary>
/// Gets the quota data of the current company.
/// </summary>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse with company quota data.</returns>
Task<ServiceResponse<CompanyQuotaResponse>> GetCompanyQuotaAsync(CancellationToken ct = default);

/// <summary>
/// companyId is optional here, as in DeleteTicketLogoAsync and GetCertificatesAsync.
/// DeleteCompanyAsync is the exception and always requires an ID.
/// </summary>
Task<ServiceResponse<GetCompanyResponse>> GetCompanyAsync(Guid? companyId = null, CancellationToken ct = default);

/// <summary>
/// Saves a company (creates new or updates existing).
/// </summary>
/// <param name="request">Company data to save.</param>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse with saved company.</returns>
Task<ServiceResponse<SaveCompanyResponse>> SaveCompanyAsync(SaveCompanyRequest request, CancellationToken ct = default);

/// <summary>
/// Deletes a company by ID.
/// </summary>
/// <param name="companyId">ID of company to delete.</param>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse with deletion result.</returns>
Task<ServiceResponse<DeleteCompanyResponse>> DeleteCompanyAsync(Guid companyId, CancellationToken ct = default);

/// <summary>
/// Deletes the company logo.
/// </summary>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse indicating success or failure.</returns>
Task<ServiceResponse<bool>> DeleteLogoAsync(CancellationToken ct = default);

/// <summary>
/// Uploads the company ticket logo from a form content.
/// </summary>
Task<ServiceResponse<string>> UploadTicketLogoAsync(MultipartFormDataContent content, CancellationToken ct = default);

/// <summary>
/// Deletes the company ticket logo for the specified company.
/// </summary>
Task<ServiceResponse<bool>> DeleteTicketLogoAsync(Guid? companyId = null, CancellationToken ct = default);

/// <summary>
/// Deletes an electronic invoicing certificate by ID.
/// </summary>
/// <param name="certificateId">ID of the certificate to delete.</param>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse indicating success or failure.</returns>
Task<ServiceResponse<bool>> DeleteCertificateAsync(Guid certificateId, CancellationToken ct = default);
/// <summary>
/// Obtiene la lista de certificados de un empresa.
/// </summary>
/// <param name="companyId">ID de la empresa.</param>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse con la lista de certificados.</returns>
Task<ServiceResponse<System.Collections.Generic.List<Syrilix.ERP.Models.Admin.Company.CompanyCertificateDto>>> GetCertificatesAsync(Guid? companyId, CancellationToken ct = default);
/// <summary>
/// Gets the global security configuration policies (OTP, MFA, Trusted Devices).
/// </summary>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse containing security policy settings.</returns>
Task<ServiceResponse<GetSecurityPolicyResponse>> GetSecurityPolicyAsync(CancellationToken ct = default);

/// <summary>
/// Saves the global security configuration policies (OTP lifetime, recovery code length, MFA enforcement, trust duration).
/// </summary>
/// <param name="request">Request containing the security settings.</param>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse indicating success or failure.</returns>
Task<ServiceResponse<bool>> SaveSecurityPolicyAsync(SaveSecurityPolicyRequest request, CancellationToken ct = default);

/// <summary>
/// Gets the public company name for anonymous screens (like the login screen).
/// </summary>
/// <param name="ct">Cancellation token.</param>
/// <returns>ServiceResponse with the public company name.</returns>
Task<ServiceResponse<string>> GetPublicCompanyNameAsync(CancellationToken ct = default);

/// <summary>
/// Genera una URL con el token dentro de la cadena de consulta para que el navegador pueda cargar estáticamente la imagen pasada por parámetro.
///</summary>
/// <param name="fileStorageId">ID del archivo de almacenamiento.</param>
/// <returns>URL de la imagen con el token en la cadena de consulta.</returns>
string GetImagePreviewUrl(Guid fileStorageId);

/// <summary>
/// Genera una URL con el token dentro de la cadena de consulta para que el navegador pueda cargar estáticamente la imagen del ticket pasada por parámetro.
/// </summary>
/// <param name="fileStorageId">ID del archivo de almacenamiento.</param>
/// <returns>URL de la imagen del ticket con el token en la cadena de consulta.</returns>
string GetTicketLogoPreviewUrl(Guid fileStorageId);

/// <summary>
/// Admin only: Uploads multimedia files (banners, ads) to store media.
/// </summary>
/// <param name="content">An administrator's form data supplied by a caller.</param>
/// <param name="ct">Cancellation token.</param>
/// <returns>The fileStorageId of the newly stored file.</returns>
Task<ServiceResponse<string>> UploadStoreMediaAsync(MultipartFormDataContent content, CancellationToken ct = default);

/// <summary>
/// Admin only: Gets store banners.
/// </summary>
Task<ServiceResponse<List<StoreBannerItem>>> GetStoreBannersAsync(CancellationToken ct = default);

/// <summary>
/// Admin only: Saves store banners.
/// </summary>
Task<ServiceResponse<StoreBannerItem>> SaveStoreBannerAsync(SaveStoreBannerRequest request, CancellationToken ct = default);

/// <summary>
/// Admin only: Deletes store banner.
/// </summary>
Task<ServiceResponse<bool>> DeleteStoreBannerAsync(Guid id, CancellationToken ct = default);

/// <summary>
/// Admin only: Gets shipping zones.
/// </summary>
Task<ServiceResponse<List<StoreShippingZoneItem>>> GetStoreShippingZonesAsync(CancellationToken ct = default);

/// <summary>
/// Admin only: Saves shipping zone.
/// </summary>
Task<ServiceResponse<StoreShippingZoneItem>> SaveStoreShippingZoneAsync(StoreShippingZoneItem request, CancellationToken ct = default);

/// <summary>
/// Admin only: Deletes shipping zone.
/// </summary>
Task<ServiceResponse<bool>> DeleteStoreShippingZoneAsync(Guid id, CancellationToken ct = default);
}
}
