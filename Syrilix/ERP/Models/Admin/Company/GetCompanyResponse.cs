/*
 * Flat view of one company: identity, contact and address, tax data, logos, ticket printer,
 * ARCA/AFIP endpoints and limits, Google Calendar, SMTP, sales rules, the AI assistant, industry
 * toggles, default warehouse and the online store's options, texts and shipping. Five secret
 * values carry the Sensitive attribute, and all of them except the Zipnova API token have a
 * matching Has boolean beside them. Many store fields have default values, so a new instance
 * already holds a full set of store texts and options.
 */
using Syrilix.Shared.AFIP.DTOs;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Admin.Company;

public class GetCompanyResponse
{
    /// <summary>
    /// Null on a new instance.
    /// </summary>
    public Guid? CompanyId { get; set; } = null;
    public string Name { get; set; } = string.Empty;
    public string CUIT { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public string MobilPhone { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Address { get; set; } = string.Empty;
    public string City { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    /// <summary>
    /// Non-nullable, unlike the nullable IvaId, so an unset city or state is Guid.Empty.
    /// </summary>
    public Guid CityId { get; set; }
    public Guid StateId { get; set; }
    public int? IvaId { get; set; } = null;
    public string IvaName { get; set; } = string.Empty;
    public string ZipCode { get; set; } = string.Empty;
    public string IngBruto { get; set; } = string.Empty;
    /// <summary>
    /// The save request limits this rate to 0 to 100 with a Range attribute.
    /// </summary>
    public decimal IibbCostRate { get; set; }
    public DateTimeOffset? StartDate { get; set; } = null;
    public string Facebook { get; set; } = string.Empty;
    public string Instagram { get; set; } = string.Empty;
    /// <summary>
    /// Each logo is given by a file ID plus a bucket name and an object name.
    /// </summary>
    public Guid? LogoFileId { get; set; } = null;
    public string LogoBucketName { get; set; } = string.Empty;
    public string LogoObjectName { get; set; } = string.Empty;
    public Guid? TicketLogoFileId { get; set; } = null;
    public string TicketLogoBucketName { get; set; } = string.Empty;
    public string TicketLogoObjectName { get; set; } = string.Empty;
    public string TicketPort { get; set; } = string.Empty;
    /// <summary>
    /// 115200 is the same default as in GetErpCompanySettingResponse and in the save request.
    /// </summary>
    public int TicketBaudRate { get; set; } = 115200;
    public string? TicketTemplate { get; set; } = null;
    public string? InvoiceMessage { get; set; } = null;
    public bool Active { get; set; } = false;
    /// <summary>
    /// A uint that starts at 0; DeleteCompanyResponse returns a row version of the same type.
    /// </summary>
    public uint RowVersion { get; set; } = 0;
    public string? BusinessName { get; set; } = null;
    public string? Website { get; set; } = null;

    // ── ARCA / AFIP ──────────────────────────────────────────────────────────
    public string? ArcaWsaaUrl { get; set; } = null;
    public string? ArcaWswUrl { get; set; } = null;
    public string? ArcaPadronUrl { get; set; } = null;
    public int? ArcaPointOfSale { get; set; } = null;
    /// <summary>
    /// Both consumer limits are nullable decimals, so they stay null until set.
    /// </summary>
    public decimal? ArcaConsumerCashLimit { get; set; } = null;
    public decimal? ArcaConsumerElectronicLimit { get; set; } = null;
    /// <summary>
    /// Non-nullable enum, so it holds the enum's zero value unless set.
    /// </summary>
    public InvoiceASubtype ArcaInvoiceASubtype { get; set; }
    public string? Cbu { get; set; } = null;

    // ── Google Calendar ──────────────────────────────────────────────────────
    public string? GoogleCalendarId { get; set; } = null;

    [Sensitive]
    public string? GoogleServiceAccountKeyJson { get; set; } = null;
    /// <summary>
    /// False by default, paired with the Sensitive key JSON above.
    /// </summary>
    public bool HasGoogleServiceAccountKeyJson { get; set; } = false;

    // ── SMTP ────────────────────────────────────────────
    public bool SmtpEnabled { get; set; } = false;

    public string? SmtpHost { get; set; } = null;

    /// <summary>
    /// An int that stays 0 on a new instance, unlike the nullable host and user.
    /// </summary>
    public int SmtpPort { get; set; }

    public string? SmtpUser { get; set; } = null;

    [Sensitive]
    public string? SmtpPassword { get; set; } = null;

    /// <summary>
    /// Paired with the Sensitive SMTP password, false by default.
    /// </summary>
    public bool HasSmtpPassword { get; set; } = false;

    public bool SmtpEnableSsl { get; set; }

    public string? SmtpFromEmail { get; set; } = null;

    public string? SmtpFromName { get; set; } = null;

    // ── Configuración ERP / Ventas ───────────────────────────────────────────
    public bool AllowNegativeStock { get; set; } = false;

    /// <summary>
    /// The save request limits both percentages to 0 to 100; the threshold amounts have no range.
    /// </summary>
    public decimal? MaxDiscountPercent { get; set; } = null;
    public decimal? DiscountCommentThresholdAmount { get; set; } = null;

    public decimal? DefaultSurchargePercent { get; set; } = null;
    public decimal? SurchargeThresholdAmount { get; set; } = null;

    public string? AuditEmail { get; set; } = null;

    public bool EnableCopilot { get; set; } = false;
    /// <summary>Nunca devolvemos el ApiKey en crudo por seguridad; devolvemos el indicador HasAiApiKey.</summary>
    [Sensitive]
    public string? AiApiKey { get; set; } = null;
    public bool HasAiApiKey { get; set; } = false;
    public string? AiModel { get; set; } = null;
    public string? AiBaseUrl { get; set; } = null;
    /// <summary>
    /// Stays 0 unless set.
    /// </summary>
    public int CopilotMaxTokens { get; set; }

    // ── Industria / Personalización ERP ──────────────────────────────────────
    public CompanyIndustry Industry { get; set; }
    public bool IsHeadquarters { get; set; } = false;

    /// <summary>
    /// Only this toggle defaults to true here; the other four default to false, while
    /// GetErpCompanySettingResponse defaults all five to true.
    /// </summary>
    public bool EnableFoodOctagons { get; set; } = true;
    public bool EnableProductSizes { get; set; }
    public bool EnableGiftReceipts { get; set; }
    public bool EnablePastryProduction { get; set; }
    public bool EnableBatchAndSerial { get; set; }

    public Guid? DefaultWarehouseId { get; set; }
    public string? DefaultWarehouseName { get; set; } = null;

    // ── Storefront / Tienda Online ──
    public bool StoreEnabled { get; set; } = false;
    public string? StoreSlug { get; set; }
    public string? StoreCustomDomain { get; set; }
    public string? StorePrimaryColor { get; set; }
    public string? StoreSecondaryColor { get; set; }
    public string? StoreAnnouncementBar { get; set; }
    /// <summary>
    /// A string mode, "PublicCatalog" by default, not an enum.
    /// </summary>
    public string StoreVisibilityMode { get; set; } = "PublicCatalog";
    /// <summary>
    /// All three store options default to true.
    /// </summary>
    public bool StoreAllowBankTransfer { get; set; } = true;
    public bool StoreAllowStorePickup { get; set; } = true;
    public bool StoreAllowCoordinateShipping { get; set; } = true;
    /// <summary>
    /// A default package weighs 1000 grams and measures 15 by 15 by 15 cm.
    /// </summary>
    public decimal StoreDefaultPackageWeightGrams { get; set; } = 1000.00m;
    public decimal StoreDefaultPackageHeightCm { get; set; } = 15.00m;
    public decimal StoreDefaultPackageWidthCm { get; set; } = 15.00m;
    public decimal StoreDefaultPackageLengthCm { get; set; } = 15.00m;

    // ── Storefront / Pickups & Schedules ───────────────────────────────────
    public string StorePickupReadyLeadTime { get; set; } = "Disponible 1 hora después de confirmado el pedido";
    /// <summary>
    /// Holds several slot labels in one string; the default lists four, separated by commas.
    /// </summary>
    public string StoreScheduleTimeSlots { get; set; } = "Retirar 1 hora después de confirmado, Mañana (09:00 a 13:00 hs), Tarde (14:00 a 18:00 hs), Coordinar horario con el vendedor";
    public Guid? StoreWarehouseId { get; set; }
    public bool StoreAutoInvoiceArca { get; set; }
    /// <summary>
    /// Non-nullable, 0 unless set, while both free-shipping thresholds are nullable.
    /// </summary>
    public decimal StoreBankTransferDiscountPercent { get; set; }
    public decimal? StoreFreeShippingThreshold { get; set; }
    public decimal StoreDefaultShippingCost { get; set; }
    public bool StoreZipnovaEnabled { get; set; }
    public string? StoreZipnovaAccountId { get; set; }
    public string? StoreZipnovaOriginId { get; set; }
    public string? StoreZipnovaOriginZipCode { get; set; }
    /// <summary>
    /// The token has no Has flag, unlike the secret, which is paired with HasStoreZipnovaApiSecret.
    /// </summary>
    [Sensitive]
    public string? StoreZipnovaApiToken { get; set; }
    [Sensitive]
    public string? StoreZipnovaApiSecret { get; set; }
    public bool HasStoreZipnovaApiSecret { get; set; }
    public decimal? StoreZipnovaFreeShippingThreshold { get; set; }

    /// <summary>
    /// Both modes are strings, "Landing" and "Default" by default; the custom cursor URL is
    /// nullable.
    /// </summary>
    public string StoreHomeMode { get; set; } = "Landing";
    public string StoreCursorType { get; set; } = "Default";
    public string? StoreCustomCursorUrl { get; set; }

    public string? StoreHeroTitle { get; set; }
    public string? StoreHeroSubtitle { get; set; }
    public string? StoreHeroImageUrl { get; set; }
    public string StoreHeroButtonText { get; set; } = "Ver Catálogo";
    /// <summary>
    /// Defaults to the "/products" path.
    /// </summary>
    public string StoreHeroButtonUrl { get; set; } = "/products";

    /// <summary>
    /// Shown by default, with four default title and description pairs.
    /// </summary>
    public bool StoreShowBenefitsBar { get; set; } = true;
    public string StoreBenefit1Title { get; set; } = "Envíos Rápidos";
    public string StoreBenefit1Desc { get; set; } = "Entregas a domicilio y retiro sin cargo";
    public string StoreBenefit2Title { get; set; } = "Descuento por Transferencia";
    public string StoreBenefit2Desc { get; set; } = "Ahorrá en tu compra pagando directo";
    public string StoreBenefit3Title { get; set; } = "Medios de Pago";
    public string StoreBenefit3Desc { get; set; } = "Tarjetas, cuotas y pagos digitales";
    public string StoreBenefit4Title { get; set; } = "Atención Personalizada";
    public string StoreBenefit4Desc { get; set; } = "Consultanos directamente por WhatsApp";

    /// <summary>
    /// The about block and the store info block both default to true.
    /// </summary>
    public bool StoreShowAboutBlock { get; set; } = true;
    public string StoreAboutTitle { get; set; } = "Sobre Nuestro Comercio";
    public string? StoreAboutDescription { get; set; }
    public string? StoreAboutImageUrl { get; set; }
    public string? StoreGoogleMapsUrl { get; set; }
    public string? StoreBusinessHours { get; set; }
    public bool StoreShowStoreInfoBlock { get; set; } = true;
}
