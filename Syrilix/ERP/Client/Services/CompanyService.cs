/*
 * Client-side company service that talks to two APIs. The company profile, quota, certificates,
 * logo and security policy go through AdminClient, while ERP and store settings, the ticket logo,
 * store media, banners and shipping zones go through the base HttpClient or the base-class
 * helpers. GetCompanyAsync joins both sources: it fetches the admin profile, overlays the ERP and
 * store configuration with ApplyErpConfig, keeps the result in memory for 60 seconds per tenant,
 * company and token, and saves the current company locally for offline use. SaveCompanyAsync does
 * the reverse: it saves the admin profile first, then PUTs the mapped ERP and store settings, and
 * then clears the tenant's cache entries, which DeleteCompanyAsync also does after a successful
 * delete.
 */
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Shared.Models;
using Syrilix.Shared.Security;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.ErpCompanySetting;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.ERP.Models.Store;
using Syrilix.ERP.Models.Store.StoreAppearance;
using Syrilix.ERP.Models.Store.StoreSetting;
using Syrilix.ERP.Models.Store.StoreShippingConfig;
using System.Collections.Concurrent;
using System.Net.Http.Json;

namespace Syrilix.ERP.Client.Services;

public class CompanyService : BaseApiService, ICompanyService
{
    private readonly IClientTenantProvider _tenantProvider;
    private readonly ILocalPersistenceService _localPersistence;
    private readonly IConnectivityStatusService _connectivityStatus;
    /// <summary>
    /// Optional dependency; when it is null, AdminClient falls back to the base HttpClient, so
    /// admin and ERP calls then go through the same client.
    /// </summary>
    private readonly IHttpClientFactory? _httpClientFactory;

    /// <summary>
    /// Evaluated on every access, so each admin call asks the factory for its own "AdminApiClient"
    /// instance; with no factory it returns the base-class HttpClient.
    /// </summary>
    private HttpClient AdminClient => _httpClientFactory?.CreateClient("AdminApiClient") ?? HttpClient;

    /// <summary>
    /// Kept here as well as passed to the base, because GetCompanyAsync reads Token to build the
    /// cache key.
    /// </summary>
    private readonly IAuthStateService _authStateService;

    public CompanyService(
        HttpClient httpClient,
        IAuthStateService authStateService,
        IClientTenantProvider tenantProvider,
        ILocalPersistenceService localPersistence,
        IConnectivityStatusService connectivityStatus,
        IHttpClientFactory httpClientFactory = null)
        : base(httpClient, authStateService)
    {
        _authStateService = authStateService;
        _tenantProvider = tenantProvider;
        _localPersistence = localPersistence;
        _connectivityStatus = connectivityStatus;
        _httpClientFactory = httpClientFactory;
    }

    // --- Cache de perfil de empresa (Admin API + ERP unificados) ---
    private static readonly TimeSpan CompanyCacheTtl = TimeSpan.FromSeconds(60);
    /// <summary>
    /// Keyed by tenant, requested company (null means the current company) and session token, so a
    /// different tenant or login never reads another's entry; the value holds the merged profile
    /// and its absolute expiry. An expired entry is not evicted on read, only overwritten by the
    /// next successful fetch or removed by InvalidateCompanyCache.
    /// </summary>
    private readonly ConcurrentDictionary<(Guid TenantId, Guid? CompanyId, string Token), (GetCompanyResponse Data, DateTimeOffset ExpiresAt)> _companyCache = new();

    /// <summary>
    /// Vacía las entradas del cache de empresa del tenant indicado.
    /// </summary>
    /// <param name="tenantId">Tenant cuyo cache debe limpiarse.</param>
    private void InvalidateCompanyCache(Guid tenantId)
    {
        // Recorremos las keys del cache y removemos las que correspondan al tenant indicado.
        foreach (var key in _companyCache.Keys)
        {
            // Matches on tenant only, so every company and token variant for that tenant is
            // dropped; Keys returns a snapshot, so removing entries inside the loop does not
            // disturb the enumeration.
            if (key.TenantId == tenantId)
            {
                _companyCache.TryRemove(key, out _);
            }
        }
    }

    /// <summary>
    /// Passes the search request together with the non-standard QUERY method on the admin client
    /// instead of a GET.
    /// </summary>
    public async Task<ServiceResponse<PagedResult<CompanyItem>>> SearchCompaniesAsync(SearchCompanyRequest request, CancellationToken ct = default)
    {
        return await SendToClientAsync<PagedResult<CompanyItem>>(
            AdminClient,
            new HttpMethod("QUERY"),
            "company/search", 
            request, 
            ct);
    }

    public async Task<ServiceResponse<CompanyQuotaResponse>> GetCompanyQuotaAsync(CancellationToken ct = default)
    {
        return await SendToClientAsync<CompanyQuotaResponse>(AdminClient, HttpMethod.Get, "company/quota", null, ct);
    }

    /// <summary>
    /// Resolution order is: local offline copy (current company while offline), then the memory
    /// cache, then the network plus the ERP merge; if that throws for the current company, the
    /// offline copy is tried again.
    /// </summary>
    public async Task<ServiceResponse<GetCompanyResponse>> GetCompanyAsync(Guid? companyId = null, CancellationToken ct = default)
    {
        // --- Offline fast-path (solo sin companyId, para el tenant actual) ---
        if (companyId is null && _connectivityStatus.IsOffline)
        {
            // Sin conexión devolvemos la empresa persistida localmente, si existe.
            var cached = await _localPersistence.GetItemAsync<GetCompanyResponse>("OfflineCompany");
            // If nothing was persisted, execution continues to the memory cache and the network
            // attempt even while offline.
            if (cached is not null)
                return new ServiceResponse<GetCompanyResponse> { Data = cached };
        }

        // --- Cached hit (per tenant + per companyId + per session token, TTL 60s) ---
        var cacheKey = (_tenantProvider.GetTenantId(), companyId, _authStateService.Token ?? string.Empty);
        // Strict comparison: an entry stored at 10:00:00 serves reads until just before 10:01:00,
        // after which the call goes to the network.
        if (_companyCache.TryGetValue(cacheKey, out var cached2) && DateTimeOffset.UtcNow < cached2.ExpiresAt)
        {
            return new ServiceResponse<GetCompanyResponse> { Data = cached2.Data };
        }

        // --- Online: datos de la empresa indicada o de la empresa actual del tenant ---
        try
        {
            ServiceResponse<GetCompanyResponse> response;

            if (companyId is not null)
            {
                // An explicit id goes to company/info in the query string; without one,
                // company/current is asked for the tenant's current company.
                response = await SendToClientAsync<GetCompanyResponse>(AdminClient, HttpMethod.Get, $"company/info?companyId={companyId}", null, ct);
            }
            else
            {
                response = await SendToClientAsync<GetCompanyResponse>(AdminClient, HttpMethod.Get, "company/current", null, ct);
            }

            // Fusiono la configuración ERP y de tienda cuando la empresa existe.
            if (response.Status && response.Data is not null)
            {
                // Resuelvo companyId: si lo pasé explícitamente lo uso, sino el del response del Admin API.
                var rsolveCompanyId = companyId ?? response.Data.CompanyId;
                // The ERP route gets a companyId only when a non-empty id is known, either the
                // explicit argument or the id the admin response returned; a Guid.Empty from the
                // response yields the bare route.
                var erpPath = rsolveCompanyId is { } r && r != Guid.Empty
                    ? $"company/erp-config?companyId={r}"
                    : "company/erp-config";

                // ERP settings come through the base-class GetAsync helper, not through
                // AdminClient.
                var erpRes = await GetAsync<GetCompanyErpSettingsResponse>(erpPath, ct);

                // If the ERP call fails, the admin profile is still returned and cached, only
                // without the ERP and store fields filled in.
                if (erpRes.Status && erpRes.Data is not null)
                {
                    ApplyErpConfig(response.Data, erpRes.Data);
                }

                // Only a successful admin response with data is cached; failures are returned
                // uncached, so the next call tries again.
                _companyCache[cacheKey] = (response.Data, DateTimeOffset.UtcNow.Add(CompanyCacheTtl));

                // Mantener cache offline para el tenant actual (companyId null)
                if (companyId is null)
                {
                    // Only the current company is persisted, so the offline paths never return a
                    // company that was fetched by explicit id.
                    await _localPersistence.SetItemAsync<GetCompanyResponse>("OfflineCompany", response.Data);
                }
            }

            // A response with Status false is returned as is; only thrown exceptions reach the
            // fallback below.
            return response;
        }
        // Fallback: si la llamada falla, intento recuperar la cache offline del tenant actual (nunca para un companyId explícito).
        catch (Exception) when (companyId is null)
        {
            // Because of the exception filter, this runs only for the current company; failures
            // for an explicit id propagate untouched.
            var cached = await _localPersistence.GetItemAsync<GetCompanyResponse>("OfflineCompany");
            if (cached is not null)
                return new ServiceResponse<GetCompanyResponse> { Data = cached };
            // With no offline copy, the bare throw rethrows the original exception with its stack
            // trace.
            throw;
        }
    }

    /// <summary>
    /// Copia la configuración ERP, de tienda, de envíos y de apariencia sobre el perfil de la empresa.
    /// </summary>
    private static void ApplyErpConfig(GetCompanyResponse target, GetCompanyErpSettingsResponse cfg)
    {
        // Each of the four sections is dereferenced without a null check, so cfg has to carry all
        // of them.
        var erp = cfg.ErpSetting;
        var store = cfg.StoreSetting;
        var ship = cfg.StoreShipping;
        var app = cfg.StoreAppearance;

        // ERP
        target.TicketLogoFileId = erp.TicketLogoFileId;
        // Bucket and object names are copied onto the profile, but the save mapping sends back
        // only TicketLogoFileId.
        target.TicketLogoBucketName = erp.TicketLogoBucketName;
        target.TicketLogoObjectName = erp.TicketLogoObjectName;
        target.TicketPort = erp.TicketPort;
        target.TicketBaudRate = erp.TicketBaudRate;
        target.InvoiceMessage = erp.InvoiceMessage;
        target.TicketTemplate = erp.TicketTemplate;
        target.AllowNegativeStock = erp.AllowNegativeStock;
        target.MaxDiscountPercent = erp.MaxDiscountPercent;
        target.DiscountCommentThresholdAmount = erp.DiscountCommentThresholdAmount;
        target.DefaultSurchargePercent = erp.DefaultSurchargePercent;
        target.SurchargeThresholdAmount = erp.SurchargeThresholdAmount;
        target.IibbCostRate = erp.IibbCostRate;
        target.DefaultWarehouseId = erp.DefaultWarehouseId;
        // DefaultWarehouseName is copied for display only; saving sends DefaultWarehouseId alone.
        target.DefaultWarehouseName = erp.DefaultWarehouseName;
        target.EnableProductSizes = erp.EnableProductSizes;
        target.EnableGiftReceipts = erp.EnableGiftReceipts;
        target.EnablePastryProduction = erp.EnablePastryProduction;
        target.EnableBatchAndSerial = erp.EnableBatchAndSerial;
        target.EnableFoodOctagons = erp.EnableFoodOctagons;
        target.GoogleCalendarId = erp.GoogleCalendarId;
        target.GoogleServiceAccountKeyJson = erp.GoogleServiceAccountKeyJson;
        // The key JSON and its Has flag are copied separately; the save mapping sends the key but
        // not the flag.
        target.HasGoogleServiceAccountKeyJson = erp.HasGoogleServiceAccountKeyJson;

        // Tienda (setting)
        target.StoreEnabled = store.StoreEnabled;
        target.StoreSlug = store.Slug;
        target.StoreCustomDomain = store.CustomDomain;
        target.StoreVisibilityMode = store.VisibilityMode;
        target.StoreWarehouseId = store.WarehouseId;
        target.StoreAutoInvoiceArca = store.AutoInvoiceArca;
        target.StoreAllowBankTransfer = store.AllowBankTransfer;
        target.StoreBankTransferDiscountPercent = store.BankTransferDiscountPercent;
        target.StoreGoogleMapsUrl = store.GoogleMapsUrl;
        target.StoreBusinessHours = store.BusinessHours;

        // Tienda (shipping)
        target.StoreAllowStorePickup = ship.AllowStorePickup;
        target.StoreFreeShippingThreshold = ship.FreeShippingThreshold;
        target.StoreDefaultShippingCost = ship.DefaultShippingCost;
        target.StoreAllowCoordinateShipping = ship.AllowCoordinateShipping;
        target.StoreZipnovaEnabled = ship.ZipnovaEnabled;
        target.StoreZipnovaAccountId = ship.ZipnovaAccountId;
        target.StoreZipnovaOriginId = ship.ZipnovaOriginId;
        // Falls back to the company's own ZipCode, already set from the admin response, when the
        // shipping origin is null, empty or whitespace; for example, an origin of "  " with a
        // company ZipCode of "5000" yields "5000". This is why the merge must run on the admin
        // profile and not on an empty object.
        target.StoreZipnovaOriginZipCode = !string.IsNullOrWhiteSpace(ship.ZipnovaOriginZipCode)
            ? ship.ZipnovaOriginZipCode
            : target.ZipCode;
        target.StoreZipnovaApiToken = ship.ZipnovaApiToken;
        target.StoreZipnovaApiSecret = ship.ZipnovaApiSecret;
        // Copies the Has flag next to the secret itself; the save mapping sends the secret but not
        // this flag.
        target.HasStoreZipnovaApiSecret = ship.HasZipnovaApiSecret;
        target.StoreZipnovaFreeShippingThreshold = ship.ZipnovaFreeShippingThreshold;
        target.StoreDefaultPackageWeightGrams = ship.DefaultPackageWeightGrams;
        target.StoreDefaultPackageHeightCm = ship.DefaultPackageHeightCm;
        target.StoreDefaultPackageWidthCm = ship.DefaultPackageWidthCm;
        target.StoreDefaultPackageLengthCm = ship.DefaultPackageLengthCm;
        target.StorePickupReadyLeadTime = ship.PickupReadyLeadTime;
        target.StoreScheduleTimeSlots = ship.ScheduleTimeSlots;

        // Tienda (appearance)
        target.StorePrimaryColor = app.PrimaryColor;
        target.StoreSecondaryColor = app.SecondaryColor;
        target.StoreAnnouncementBar = app.AnnouncementBar;
        target.StoreHomeMode = app.HomeMode;
        target.StoreCursorType = app.CursorType;
        target.StoreCustomCursorUrl = app.CustomCursorUrl;
        target.StoreHeroTitle = app.HeroTitle;
        target.StoreHeroSubtitle = app.HeroSubtitle;
        target.StoreHeroButtonText = app.HeroButtonText;
        target.StoreHeroButtonUrl = app.HeroButtonUrl;
        target.StoreHeroImageUrl = app.HeroImageUrl;
        target.StoreShowBenefitsBar = app.ShowBenefitsBar;
        target.StoreBenefit1Title = app.Benefit1Title;
        target.StoreBenefit1Desc = app.Benefit1Desc;
        target.StoreBenefit2Title = app.Benefit2Title;
        target.StoreBenefit2Desc = app.Benefit2Desc;
        target.StoreBenefit3Title = app.Benefit3Title;
        target.StoreBenefit3Desc = app.Benefit3Desc;
        target.StoreBenefit4Title = app.Benefit4Title;
        target.StoreBenefit4Desc = app.Benefit4Desc;
        target.StoreShowAboutBlock = app.ShowAboutBlock;
        target.StoreAboutTitle = app.AboutTitle;
        target.StoreAboutDescription = app.AboutDescription;
        target.StoreAboutImageUrl = app.AboutImageUrl;
        target.StoreShowStoreInfoBlock = app.ShowStoreInfoBlock;
    }

    /// <summary>
    /// Vuelca el SaveCompanyRequest combinado en el request de configuración ERP y de tienda.
    /// </summary>
    private static SaveCompanyErpSettingsRequest MapToSaveCompanyErpSettingsRequest(SaveCompanyRequest rq)
    {
        // The top-level CompanyId becomes Guid.Empty when the request has none, while each nested
        // section keeps the nullable value; IncludeExtendedStoreSettings is always false from this
        // mapping.
        return new SaveCompanyErpSettingsRequest
        {
            CompanyId = rq.CompanyId ?? Guid.Empty,
            IncludeExtendedStoreSettings = false,
            ErpSetting = new SaveErpCompanySettingRequest
            {
                CompanyId = rq.CompanyId,
                TicketLogoFileId = rq.TicketLogoFileId,
                TicketPort = rq.TicketPort,
                TicketBaudRate = rq.TicketBaudRate,
                InvoiceMessage = rq.InvoiceMessage,
                TicketTemplate = rq.TicketTemplate,
                AllowNegativeStock = rq.AllowNegativeStock,
                MaxDiscountPercent = rq.MaxDiscountPercent,
                DiscountCommentThresholdAmount = rq.DiscountCommentThresholdAmount,
                DefaultSurchargePercent = rq.DefaultSurchargePercent,
                SurchargeThresholdAmount = rq.SurchargeThresholdAmount,
                IibbCostRate = rq.IibbCostRate,
                DefaultWarehouseId = rq.DefaultWarehouseId,
                EnableProductSizes = rq.EnableProductSizes,
                EnableGiftReceipts = rq.EnableGiftReceipts,
                EnablePastryProduction = rq.EnablePastryProduction,
                EnableBatchAndSerial = rq.EnableBatchAndSerial,
                EnableFoodOctagons = rq.EnableFoodOctagons,
                GoogleCalendarId = rq.GoogleCalendarId,
                GoogleServiceAccountKeyJson = rq.GoogleServiceAccountKeyJson,
            },
            StoreSetting = new SaveStoreSettingRequest
            {
                CompanyId = rq.CompanyId,
                StoreEnabled = rq.StoreEnabled,
                Slug = rq.StoreSlug,
                CustomDomain = rq.StoreCustomDomain,
                VisibilityMode = rq.StoreVisibilityMode,
                WarehouseId = rq.StoreWarehouseId,
                AutoInvoiceArca = rq.StoreAutoInvoiceArca,
                AllowBankTransfer = rq.StoreAllowBankTransfer,
                BankTransferDiscountPercent = rq.StoreBankTransferDiscountPercent,
                GoogleMapsUrl = rq.StoreGoogleMapsUrl,
                BusinessHours = rq.StoreBusinessHours,
            },
            StoreShipping = new SaveStoreShippingConfigRequest
            {
                CompanyId = rq.CompanyId,
                AllowStorePickup = rq.StoreAllowStorePickup,
                FreeShippingThreshold = rq.StoreFreeShippingThreshold,
                DefaultShippingCost = rq.StoreDefaultShippingCost,
                AllowCoordinateShipping = rq.StoreAllowCoordinateShipping,
                ZipnovaEnabled = rq.StoreZipnovaEnabled,
                ZipnovaAccountId = rq.StoreZipnovaAccountId,
                ZipnovaOriginId = rq.StoreZipnovaOriginId,
                ZipnovaOriginZipCode = rq.StoreZipnovaOriginZipCode,
                ZipnovaApiToken = rq.StoreZipnovaApiToken,
                ZipnovaApiSecret = rq.StoreZipnovaApiSecret,
                ZipnovaFreeShippingThreshold = rq.StoreZipnovaFreeShippingThreshold,
                DefaultPackageWeightGrams = rq.StoreDefaultPackageWeightGrams,
                DefaultPackageHeightCm = rq.StoreDefaultPackageHeightCm,
                DefaultPackageWidthCm = rq.StoreDefaultPackageWidthCm,
                DefaultPackageLengthCm = rq.StoreDefaultPackageLengthCm,
                PickupReadyLeadTime = rq.StorePickupReadyLeadTime,
                ScheduleTimeSlots = rq.StoreScheduleTimeSlots,
            },
            StoreAppearance = new SaveStoreAppearanceRequest
            {
                CompanyId = rq.CompanyId,
                PrimaryColor = rq.StorePrimaryColor,
                SecondaryColor = rq.StoreSecondaryColor,
                AnnouncementBar = rq.StoreAnnouncementBar,
                HomeMode = rq.StoreHomeMode,
                CursorType = rq.StoreCursorType,
                CustomCursorUrl = rq.StoreCustomCursorUrl,
                HeroTitle = rq.StoreHeroTitle,
                HeroSubtitle = rq.StoreHeroSubtitle,
                HeroButtonText = rq.StoreHeroButtonText,
                HeroButtonUrl = rq.StoreHeroButtonUrl,
                HeroImageUrl = rq.StoreHeroImageUrl,
                ShowBenefitsBar = rq.StoreShowBenefitsBar,
                Benefit1Title = rq.StoreBenefit1Title,
                Benefit1Desc = rq.StoreBenefit1Desc,
                Benefit2Title = rq.StoreBenefit2Title,
                Benefit2Desc = rq.StoreBenefit2Desc,
                Benefit3Title = rq.StoreBenefit3Title,
                Benefit3Desc = rq.StoreBenefit3Desc,
                Benefit4Title = rq.StoreBenefit4Title,
                Benefit4Desc = rq.StoreBenefit4Desc,
                ShowAboutBlock = rq.StoreShowAboutBlock,
                AboutTitle = rq.StoreAboutTitle,
                AboutDescription = rq.StoreAboutDescription,
                AboutImageUrl = rq.StoreAboutImageUrl,
                ShowStoreInfoBlock = rq.StoreShowStoreInfoBlock,
            },
        };
    }

    /// <summary>
    /// Two-step save: the admin profile first on AdminClient, then the ERP and store settings
    /// through PutAsync, and last the invalidation of the tenant's memory cache.
    /// </summary>
    public async Task<ServiceResponse<SaveCompanyResponse>> SaveCompanyAsync(SaveCompanyRequest request, CancellationToken ct = default)
    {
        var adminRes = await SendToClientAsync<SaveCompanyResponse>(AdminClient, HttpMethod.Post, "company/info", request, ct);

        if (!adminRes.Status)
        {
            // An admin failure stops here, with no ERP save and no cache invalidation.
            return adminRes;
        }

        // Prefers the id the admin API returned, so a new company (request.CompanyId null,
        // EntityId X) gets its ERP settings saved under X; an empty or missing EntityId falls back
        // to the request's id, and then to Guid.Empty.
        var companyId = adminRes.Data?.EntityId is { } entityId && entityId != Guid.Empty
            ? entityId
            : request.CompanyId ?? Guid.Empty;
        // With neither id known, the ERP step is skipped and the admin result is returned after
        // the invalidation.
        if (companyId != Guid.Empty)
        {
            var erpSettingsRequest = MapToSaveCompanyErpSettingsRequest(request);
            // The URL carries the resolved id, while the body's top-level CompanyId comes from
            // request.CompanyId, so for a new company the two differ.
            var erpRes = await PutAsync<bool>($"company/erp-config/{companyId}", erpSettingsRequest, ct);

            if (!erpRes.Status)
            {
                // Keeps the admin data so the caller still sees the saved entity, and adds the ERP
                // error, or a default code and message when none came back; this return skips the
                // cache invalidation below.
                return new ServiceResponse<SaveCompanyResponse>
                {
                    Data = adminRes.Data
                }.AddError(erpRes.Error?.ErrorCode ?? "ERP_CONFIG_SAVE_ERROR", erpRes.Error?.ErrorMessage ?? "Error al guardar la configuración operativa ERP y de tienda.");
            }
        }

        // Guardado OK → invalido el cache para asegurar lectura fresca.
        InvalidateCompanyCache(_tenantProvider.GetTenantId());
        // Only the memory cache is cleared; the persisted OfflineCompany copy is replaced on the
        // next online GetCompanyAsync for the current company.
        return adminRes;
    }

    public async Task<ServiceResponse<DeleteCompanyResponse>> DeleteCompanyAsync(Guid companyId, CancellationToken ct = default)
    {
        var res = await SendToClientAsync<DeleteCompanyResponse>(AdminClient, HttpMethod.Delete, $"company/{companyId}", null, ct);
        // Borrado OK → invalido el cache.
        if (res.Status)
        {
            // Only a successful delete clears the tenant's cached profiles, and it clears them for
            // all companies of the tenant.
            InvalidateCompanyCache(_tenantProvider.GetTenantId());
        }
        return res;
    }

    public async Task<ServiceResponse<string>> GetPublicCompanyNameAsync(CancellationToken ct = default)
    {
        return await SendToClientAsync<string>(AdminClient, HttpMethod.Get, "company/public-name", null, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteLogoAsync(CancellationToken ct = default)
    {
        // Deletes the company logo on the admin API, as opposed to the ticket logo, which goes
        // through the base client.
        return await SendToClientAsync<bool>(AdminClient, HttpMethod.Delete, "company/logo", null, ct);
    }

    public async Task<ServiceResponse<string>> UploadTicketLogoAsync(MultipartFormDataContent content, CancellationToken ct = default)
    {
        // The raw PostAsync bypasses the base helpers, so the authorization header is ensured
        // first.
        EnsureAuthorizationHeader();
        // The using declaration disposes the HTTP response after HandleResponse has turned it into
        // a ServiceResponse.
        using var response = await HttpClient.PostAsync("company/ticket-logo", content, ct);
        return await HandleResponse<string>(response);
    }

    public async Task<ServiceResponse<bool>> DeleteTicketLogoAsync(Guid? companyId = null, CancellationToken ct = default)
    {
        // An empty Guid counts the same as null, so the request is sent without a companyId.
        var path = companyId is { } id && id != Guid.Empty
            ? $"company/ticket-logo?companyId={id}"
            : "company/ticket-logo";
        return await DeleteAsync<bool>(path, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteCertificateAsync(Guid certificateId, CancellationToken ct = default)
    {
        return await SendToClientAsync<bool>(AdminClient, HttpMethod.Delete, $"company/certificates/{certificateId}", null, ct);
    }

    public async Task<ServiceResponse<List<CompanyCertificateDto>>> GetCertificatesAsync(Guid? companyId, CancellationToken ct = default)
    {
        // A null companyId interpolates as an empty string, which gives
        // company/certificates?companyId= with no value.
        return await SendToClientAsync<List<CompanyCertificateDto>>(AdminClient, HttpMethod.Get, $"company/certificates?companyId={companyId}", null, ct);
    }

    public string GetImagePreviewUrl(Guid fileStorageId)
    {
        // Resolved against the admin base address; a null result from the helper becomes an empty
        // string.
        return AdminMediaUrlHelper.ResolvePreviewUrl($"storage/preview/{fileStorageId}", AdminClient.BaseAddress, _tenantProvider.GetTenantId()) ?? string.Empty;
    }

    public string GetTicketLogoPreviewUrl(Guid fileStorageId)
    {
        // Uses the base HttpClient address instead, the same client that UploadTicketLogoAsync
        // posts to.
        return AdminMediaUrlHelper.ResolvePreviewUrl($"storage/preview/{fileStorageId}", HttpClient.BaseAddress, _tenantProvider.GetTenantId()) ?? string.Empty;
    }

    public async Task<ServiceResponse<GetSecurityPolicyResponse>> GetSecurityPolicyAsync(CancellationToken ct = default)
    {
        return await SendToClientAsync<GetSecurityPolicyResponse>(AdminClient, HttpMethod.Get, "company/security-policy", null, ct);
    }

    public async Task<ServiceResponse<string>> UploadStoreMediaAsync(MultipartFormDataContent content, CancellationToken ct = default)
    {
        EnsureAuthorizationHeader();
        // Same raw multipart pattern as the ticket logo upload, sent to the store-media route.
        using var response = await HttpClient.PostAsync("company/store-media", content, ct);
        return await HandleResponse<string>(response);
    }

    public async Task<ServiceResponse<List<StoreBannerItem>>> GetStoreBannersAsync(CancellationToken ct = default)
    {
        // Banners and shipping zones go through the base-class helpers, not through AdminClient.
        return await GetAsync<List<StoreBannerItem>>("company/store-banners", ct);
    }

    public async Task<ServiceResponse<StoreBannerItem>> SaveStoreBannerAsync(SaveStoreBannerRequest request, CancellationToken ct = default)
    {
        return await PostAsync<StoreBannerItem>("company/store-banners", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteStoreBannerAsync(Guid id, CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"company/store-banners/{id}", ct);
    }

    public async Task<ServiceResponse<List<StoreShippingZoneItem>>> GetStoreShippingZonesAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<StoreShippingZoneItem>>("company/store-shipping-zones", ct);
    }

    public async Task<ServiceResponse<StoreShippingZoneItem>> SaveStoreShippingZoneAsync(StoreShippingZoneItem request, CancellationToken ct = default)
    {
        // The same item type is used as both the save request and the returned result.
        return await PostAsync<StoreShippingZoneItem>("company/store-shipping-zones", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteStoreShippingZoneAsync(Guid id, CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"company/store-shipping-zones/{id}", ct);
    }

    public async Task<ServiceResponse<bool>> SaveSecurityPolicyAsync(SaveSecurityPolicyRequest request, CancellationToken ct = default)
    {
        // Saves the policy on the admin API; nothing here touches the company cache.
        return await SendToClientAsync<bool>(AdminClient, HttpMethod.Post, "company/security-policy", request, ct);
    }
}
