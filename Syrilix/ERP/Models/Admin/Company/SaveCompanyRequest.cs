/*
 * Single flat request for saving a company: identity and tax data, ticket printing, feature
 * switches, ARCA invoicing, Google calendar, SMTP, sales limits, copilot AI settings and the
 * online store's appearance, payment, shipping, landing and institutional content. Secret values
 * are tagged Sensitive. Many store fields start with Spanish user-facing defaults, so a request
 * built in code without them still carries usable storefront text. The response returns the entity
 * id and row version.
 */
using Syrilix.Shared.AFIP.DTOs;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Serialization;
namespace Syrilix.ERP.Models.Admin.Company
{
    public class SaveCompanyRequest
    {
        public Guid? CompanyId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string CUIT { get; set; } = string.Empty;
        public int? IvaId { get; set; }
        public string Phone { get; set; } = string.Empty;
        public string MobilPhone { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string ZipCode { get; set; } = string.Empty;
        public Guid? CityId { get; set; }
        public Guid? StateId { get; set; }
        public string IngBruto { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to zero rather than null, so an unset rate reads as 0.
        /// </summary>
        public decimal IibbCostRate { get; set; } = 0m;
        public DateTimeOffset? StartDate { get; set; }
        public string Facebook { get; set; } = string.Empty;
        public string Instagram { get; set; } = string.Empty;
        public Guid? LogoFileId { get; set; }
        public string TicketPort { get; set; } = string.Empty;
        public int? TicketBaudRate { get; set; }
        public string InvoiceMessage { get; set; }
        public string TicketTemplate { get; set; }
        public Guid? TicketLogoFileId { get; set; }
        /// <summary>
        /// All five feature switches default to true, so a newly constructed request enables sizes,
        /// gift receipts, pastry production, batches and serials, and food octagons.
        /// </summary>
        public bool EnableProductSizes { get; set; } = true;
        public bool EnableGiftReceipts { get; set; } = true;
        public bool EnablePastryProduction { get; set; } = true;
        public bool EnableBatchAndSerial { get; set; } = true;
        public bool EnableFoodOctagons { get; set; } = true;
        public uint RowVersion { get; set; }
        public bool Active { get; set; }
        public string BusinessName { get; set; }
        public string Website { get; set; }
        public string ArcaWsaaUrl { get; set; }
        public string ArcaWswUrl { get; set; }
        public string ArcaPadronUrl { get; set; }
        /// <summary>
        /// The point of sale and consumer limits are nullable and can be omitted; the invoice A
        /// subtype is a non-nullable enum that falls to its zero value when unset.
        /// </summary>
        public int? ArcaPointOfSale { get; set; }
        public decimal? ArcaConsumerCashLimit { get; set; }
        public decimal? ArcaConsumerElectronicLimit { get; set; }
        public InvoiceASubtype ArcaInvoiceASubtype { get; set; }
        public string Cbu { get; set; }
        public string GoogleCalendarId { get; set; }

        /// <summary>
        /// One of five properties tagged Sensitive, together with SmtpPassword, AiApiKey,
        /// StoreZipnovaApiToken and StoreZipnovaApiSecret.
        /// </summary>
        [Sensitive]
        public string GoogleServiceAccountKeyJson { get; set; }
        public bool SmtpEnabled { get; set; }
        public string SmtpHost { get; set; }
        /// <summary>
        /// Not nullable, so an omitted port reads as 0.
        /// </summary>
        public int SmtpPort { get; set; }
        public string SmtpUser { get; set; }

        [Sensitive]
        public string SmtpPassword { get; set; }
        public bool SmtpEnableSsl { get; set; }
        public string SmtpFromEmail { get; set; }
        public string SmtpFromName { get; set; }
        public bool AllowNegativeStock { get; set; }
        /// <summary>
        /// Discount and surcharge limits are nullable decimals, so each can be left unset on its
        /// own.
        /// </summary>
        public decimal? MaxDiscountPercent { get; set; }
        public decimal? DiscountCommentThresholdAmount { get; set; }
        public decimal? DefaultSurchargePercent { get; set; }
        public decimal? SurchargeThresholdAmount { get; set; }
        public string AuditEmail { get; set; }
        public Guid? DefaultWarehouseId { get; set; }
        public bool EnableCopilot { get; set; }

        [Sensitive]
        public string AiApiKey { get; set; }
        public string AiModel { get; set; }
        public string AiBaseUrl { get; set; }
        /// <summary>
        /// A plain int, so it is 0 when the caller leaves it out.
        /// </summary>
        public int CopilotMaxTokens { get; set; }
        public CompanyIndustry Industry { get; set; }
        public bool IsHeadquarters { get; set; }
        public bool StoreEnabled { get; set; }
        /// <summary>
        /// Default store colors are hex strings: #5c67f7 for primary and #e354d4 for secondary.
        /// </summary>
        public string StorePrimaryColor { get; set; } = "#5c67f7";
        public string StoreSecondaryColor { get; set; } = "#e354d4";

        public string StoreSlug { get; set; }
        public string StoreCustomDomain { get; set; }
        /// <summary>
        /// Visibility mode is a free string defaulting to PublicCatalog; nothing here restricts it
        /// to a fixed set.
        /// </summary>
        public string StoreVisibilityMode { get; set; } = "PublicCatalog";

        public string StoreAnnouncementBar { get; set; }
        public Guid? StoreWarehouseId { get; set; }

        #region FormOfPayment
        /// <summary>
        /// Bank transfer and store pickup default to allowed, while automatic ARCA invoicing
        /// defaults to off.
        /// </summary>
        public bool StoreAllowBankTransfer { get; set; } = true;
        public bool StoreAllowStorePickup { get; set; } = true;
        public bool StoreAutoInvoiceArca { get; set; }

        #endregion FormOfPayment

        public decimal StoreBankTransferDiscountPercent { get; set; }
        /// <summary>
        /// The free shipping threshold is nullable, while the default shipping cost is a plain
        /// decimal starting at 0.
        /// </summary>
        public decimal? StoreFreeShippingThreshold { get; set; }
        public decimal StoreDefaultShippingCost { get; set; }

        #region Shipping
        /// <summary>
        /// Coordinated shipping defaults to allowed; the Zipnova integration defaults to disabled,
        /// with its account and origin fields null.
        /// </summary>
        public bool StoreAllowCoordinateShipping { get; set; } = true;
        public bool StoreZipnovaEnabled { get; set; }
        public string StoreZipnovaAccountId { get; set; }
        public string StoreZipnovaOriginId { get; set; }
        public string StoreZipnovaOriginZipCode { get; set; }

        [Sensitive]
        public string StoreZipnovaApiToken { get; set; }

        [Sensitive]
        public string StoreZipnovaApiSecret { get; set; }
        public decimal? StoreZipnovaFreeShippingThreshold { get; set; }
        /// <summary>
        /// The default package is 1000 grams in a 15 by 15 by 15 centimetre box, so an unset
        /// package gives 3375 cubic centimetres.
        /// </summary>
        public decimal StoreDefaultPackageWeightGrams { get; set; } = 1000.00m;
        public decimal StoreDefaultPackageHeightCm { get; set; } = 15.00m;
        public decimal StoreDefaultPackageWidthCm { get; set; } = 15.00m;
        public decimal StoreDefaultPackageLengthCm { get; set; } = 15.00m;
        public string StorePickupReadyLeadTime { get; set; } = "Disponible 1 hora después de confirmado el pedido";
        /// <summary>
        /// Holds all pickup slot labels in one comma-separated string; the default lists four
        /// slots.
        /// </summary>
        public string StoreScheduleTimeSlots { get; set; } = "Retirar 1 hora después de confirmado, Mañana (09:00 a 13:00 hs), Tarde (14:00 a 18:00 hs), Coordinar horario con el vendedor";

        #endregion Shipping

        public string StoreCustomCursorUrl { get; set; }

        #region StoreLanding
        /// <summary>
        /// Home mode defaults to Landing, and the hero button points to /products with Spanish
        /// label text.
        /// </summary>
        public string StoreHomeMode { get; set; } = "Landing";
        public string StoreHeroTitle { get; set; }
        public string StoreHeroSubtitle { get; set; }
        public string StoreHeroImageUrl { get; set; }
        /// <summary>
        /// Cursor type defaults to Default and is separate from StoreCustomCursorUrl above.
        /// </summary>
        public string StoreCursorType { get; set; } = "Default";
        public string StoreHeroButtonText { get; set; } = "Ver Catálogo";
        public string StoreHeroButtonUrl { get; set; } = "/products";


        #endregion StoreLanding

        #region StoreInstitutional
        /// <summary>
        /// The benefits bar is shown by default, with four title and description pairs prefilled.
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
        /// The about and store info blocks are shown by default; the about description, image, map
        /// link and hours start null.
        /// </summary>
        public bool StoreShowAboutBlock { get; set; } = true;
        public string StoreAboutTitle { get; set; } = "Sobre Nuestro Comercio";
        public string StoreAboutDescription { get; set; }
        public string StoreAboutImageUrl { get; set; }
        public string StoreGoogleMapsUrl { get; set; }
        public string StoreBusinessHours { get; set; }
        public bool StoreShowStoreInfoBlock { get; set; } = true;
        #endregion StoreInstitutional
    }
    /// <summary>
    /// Returned after saving, carrying the company's entity id and row version.
    /// </summary>
    public class SaveCompanyResponse
    {
        public Guid EntityId { get; set; }
        public uint RowVersion { get; set; }
    }
}
