/*
 * Plain data classes that hold a storefront's settings. StoreConfig gathers branding, payment,
 * shipping, landing-page and social settings, plus lists of nested items. The smaller classes
 * below describe some of those items and an admin KPI summary. The classes have no logic beyond
 * property initializers and alias properties. An alias has no storage of its own and reads and
 * writes another property, so both names always show the same value. Every list starts empty
 * rather than null, and every non-nullable string in StoreConfig starts with a value, so a freshly
 * constructed StoreConfig is usable without setting anything.
 */
using System;
using System.Collections.Generic;
using Syrilix.Shared.Serialization;

// <nullable enable="fully" />

namespace Syrilix.ERP.Models.Store
{
    /// <summary>
    /// Full configuration state of a storefront.
    /// </summary>
    public class StoreConfig
    {
        /// <summary>
        /// Guid default is Guid.Empty, so a config that was never assigned a tenant still carries a
        /// value here rather than null.
        /// </summary>
        public Guid TenantId { get; set; }
        /// <summary>
        /// The store starts enabled; a new StoreConfig is live unless this is set false.
        /// </summary>
        public bool StoreEnabled { get; set; } = true;
        public string StoreName { get; set; } = string.Empty;
        public string? StoreTitle { get; set; }
        public string StoreSlug { get; set; } = string.Empty;
        public string? CompanyName { get; set; }
        public string? CompanyCuit { get; set; }
        public string? CompanyAddress { get; set; }
        public string? CustomDomain { get; set; }
        public string? LogoUrl { get; set; }
        /// <summary>
        /// This and the other mode settings, such as ThemeMode, VisibilityMode, StoreHomeMode and
        /// the cursor and banner layout types, are free strings rather than enums. The class
        /// accepts any text, and a misspelled value is not caught here.
        /// </summary>
        public string LogoDisplayMode { get; set; } = "Auto";
        public string? AnnouncementBar { get; set; }
        /// <summary>
        /// Colors are stored as hex strings and are not checked for format on assignment.
        /// </summary>
        public string PrimaryColor { get; set; } = "#5c67f7";
        public string SecondaryColor { get; set; } = "#e354d4";
        public string? HeaderColor { get; set; }
        public string TitleFontFamily { get; set; } = "'Montserrat', sans-serif";
        public string ThemeMode { get; set; } = "Dark";
        public string VisibilityMode { get; set; } = "PublicCatalog";
        /// <summary>
        /// Two-factor is required by default, while TestModeEnabled starts false because bool has
        /// no initializer.
        /// </summary>
        public bool RequireTwoFactor { get; set; } = true;
        public bool TestModeEnabled { get; set; }

        public bool AllowBankTransfer { get; set; } = true;
        /// <summary>
        /// A plain decimal with no range check; 0.00m means no transfer discount is set.
        /// </summary>
        public decimal BankTransferDiscountPercent { get; set; } = 0.00m;
        public string? Cbu { get; set; }
        /// <summary>
        /// BankTransferCbu reads and writes Cbu, so setting either name changes both.
        /// BankTransferAlias below does the same with BankAlias.
        /// </summary>
        public string? BankTransferCbu { get => Cbu; set => Cbu = value; }
        public string? BankAlias { get; set; }
        public string? BankTransferAlias { get => BankAlias; set => BankAlias = value; }

        public bool AllowInterestFreeInstallments { get; set; } = false;
        /// <summary>
        /// Keeps its value of 3 even while AllowInterestFreeInstallments is false, and no range is
        /// enforced.
        /// </summary>
        public int MaxInterestFreeInstallments { get; set; } = 3;
        /// <summary>
        /// Nullable, so null (no minimum set) is kept apart from an explicit 0.
        /// </summary>
        public decimal? MinInstallmentOrderAmount { get; set; }

        public bool AllowStorePickup { get; set; } = true;
        public decimal DefaultShippingCost { get; set; } = 0.00m;
        /// <summary>
        /// Null leaves free shipping unset, which differs from 0. ZipnovaFreeShippingThreshold
        /// below is a separate value and is not linked to this one.
        /// </summary>
        public decimal? FreeShippingThreshold { get; set; }

        // Zipnova integration settings
        public bool ZipnovaEnabled { get; set; } = false;
        public string? ZipnovaAccountId { get; set; }
        public string? ZipnovaOriginId { get; set; }
        public string? ZipnovaOriginZipCode { get; set; }
        /// <summary>
        /// The token and secret carry the Sensitive attribute, as do the matching properties in the
        /// shipping request and response classes.
        /// </summary>
        [Sensitive]
        public string? ZipnovaApiToken { get; set; }
        [Sensitive]
        public string? ZipnovaApiSecret { get; set; }
        public decimal? ZipnovaFreeShippingThreshold { get; set; }

        // Default package dimensions & weight
        public bool AllowCoordinateShipping { get; set; } = true;
        /// <summary>
        /// Units are in the names: grams and centimetres. The defaults describe a 1000 g package
        /// measuring 15 × 15 × 15 cm.
        /// </summary>
        public decimal DefaultPackageWeightGrams { get; set; } = 1000.00m;
        public decimal DefaultPackageHeightCm { get; set; } = 15.00m;
        public decimal DefaultPackageWidthCm { get; set; } = 15.00m;
        public decimal DefaultPackageLengthCm { get; set; } = 15.00m;

        // Operational Lead Times & Scheduling parameters
        public string PickupReadyLeadTime { get; set; } = "Disponible 1 hora después de confirmado el pedido";
        /// <summary>
        /// One comma-separated display string, not a list; the class does not split it.
        /// </summary>
        public string ScheduleTimeSlots { get; set; } = "Retirar 1 hora después de confirmado, Mañana (09:00 a 13:00 hs), Tarde (14:00 a 18:00 hs), Coordinar horario con el vendedor";

        // Marketing & Social Media Links
        public string? WhatsAppPhone { get; set; }
        /// <summary>
        /// SupportPhone reads and writes WhatsAppPhone, so both names always hold the same number.
        /// </summary>
        public string? SupportPhone { get => WhatsAppPhone; set => WhatsAppPhone = value; }
        public string? SupportEmail { get; set; }
        public string? InstagramUrl { get; set; }
        public string? FacebookUrl { get; set; }
        public string? TikTokUrl { get; set; }
        public string? StoreCustomCursorUrl { get; set; }
        public string? StoreCustomPointerCursorUrl { get; set; }

        // Landing Page & Layout Configuration
        public string StoreHomeMode { get; set; } = "Landing";
        public string StoreCursorType { get; set; } = "Default";
        public string StorePointerCursorType { get; set; } = "SameAsNormal";
        public string StoreBannerLayoutMode { get; set; } = "Carousel";
        public string? StoreHeroTitle { get; set; }
        public string? StoreHeroSubtitle { get; set; }
        public string? StoreHeroImageUrl { get; set; }
        public string StoreHeroButtonText { get; set; } = "Ver Catálogo";
        public string StoreHeroButtonUrl { get; set; } = "/products";
        public bool StoreShowBenefitsBar { get; set; } = true;
        public string StoreBenefit1Title { get; set; } = "Envíos Rápidos";
        public string StoreBenefit1Desc { get; set; } = "Entregas a domicilio y retiro sin cargo";
        public string StoreBenefit2Title { get; set; } = "Descuento por Transferencia";
        public string StoreBenefit2Desc { get; set; } = "Ahorrá en tu compra pagando directo";
        public string StoreBenefit3Title { get; set; } = "Medios de Pago";
        public string StoreBenefit3Desc { get; set; } = "Tarjetas, cuotas y pagos digitales";
        public string StoreBenefit4Title { get; set; } = "Atención Personalizada";
        public string StoreBenefit4Desc { get; set; } = "Consultanos directamente por WhatsApp";
        public bool StoreShowAboutBlock { get; set; } = true;
        public string StoreAboutTitle { get; set; } = "Sobre Nuestro Comercio";
        public string? StoreAboutDescription { get; set; }
        public string? StoreAboutImageUrl { get; set; }
        public string? StoreGoogleMapsUrl { get; set; }
        public string? StoreBusinessHours { get; set; }
        public bool StoreFlashSaleEnabled { get; set; } = false;
        public string StoreFlashSaleTitle { get; set; } = "⚡ Flash Sale por Tiempo Limitado";
        public string StoreFlashSaleSubtitle { get; set; } = "Aprovechá descuentos exclusivos antes de que termine la cuenta regresiva";
        /// <summary>
        /// Null leaves the flash sale without an end time; the DateTime kind is not enforced here.
        /// </summary>
        public DateTime? StoreFlashSaleEndAt { get; set; }
        public string StoreFlashSaleCtaText { get; set; } = "Ver Ofertas Flash";
        public string StoreFlashSaleCtaUrl { get; set; } = "/products?offers=true";
        public bool StoreShowStoreInfoBlock { get; set; } = true;
        public string? StoreDataFiscalUrl { get; set; }
        /// <summary>
        /// Both counts are plain settable numbers and are not computed from the lists below.
        /// </summary>
        public int TotalProductCount { get; set; } = 0;
        public int FeaturedProductCount { get; set; } = 0;

        // Arrays of typed nested configurations
        public List<StorePickupBranch> PickupBranches { get; set; } = new();
        /// <summary>
        /// Each list is initialized to an empty list, so callers can add items without a null
        /// check.
        /// </summary>
        public List<StoreShippingZoneItem> ShippingZones { get; set; } = new();
        public List<StoreBannerItem> Banners { get; set; } = new();
        public List<StoreCategoryFilter> Categories { get; set; } = new();
        public List<StoreMarkFilter> Marks { get; set; } = new();
        public List<StoreCouponItem> Coupons { get; set; } = new();
        public List<StoreFaqItem> Faqs { get; set; } = new();
    }

    /// <summary>
    /// A pickup location tied to a warehouse. Nothing here stops more than one branch from having
    /// IsMain set.
    /// </summary>
    public class StorePickupBranch
    {
        public Guid WarehouseId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? Address { get; set; }
        public string? Phone { get; set; }
        public bool IsMain { get; set; }
    }

    public class StoreBannerItem
    {
        public Guid Id { get; set; }
        public string ImageUrl { get; set; } = string.Empty;
        public string? Title { get; set; }
        public string? Subtitle { get; set; }
        public string? MobileImageUrl { get; set; }
        public string? LinkUrl { get; set; }
        /// <summary>
        /// The class does not sort by DisplayOrder. Inactive starts false, so a new banner is
        /// active.
        /// </summary>
        public int DisplayOrder { get; set; }
        public bool Inactive { get; set; }
    }

    public class StoreCouponItem
    {
        public Guid Id { get; set; }
        public string? Code { get; set; }
        /// <summary>
        /// Percent and fixed-amount discounts are separate fields, and nothing here stops both from
        /// being set at once.
        /// </summary>
        public decimal DiscountPercent { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal? MinPurchaseAmount { get; set; }
        public int? MaxUsageCount { get; set; }
        public int CurrentUsageCount { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public bool Inactive { get; set; }

        // Legacy backwards-compatibility mapping shims for coupon DTOs
        public string? Description { get; set; }
        /// <summary>
        /// MinOrderAmount, MaxUses and CurrentUses store nothing themselves; each reads and writes
        /// its MinPurchaseAmount, MaxUsageCount or CurrentUsageCount counterpart.
        /// </summary>
        public decimal? MinOrderAmount { get => MinPurchaseAmount; set => MinPurchaseAmount = value; }
        public int? MaxUses { get => MaxUsageCount; set => MaxUsageCount = value; }
        public int CurrentUses { get => CurrentUsageCount; set => CurrentUsageCount = value; }
        /// <summary>
        /// The getter never returns null because ValidTo is non-nullable.
        /// </summary>
        public DateTime? ValidUntil
        {
            get => ValidTo;
            // Assigning null does not clear the date. It sets ValidTo to today's UTC midnight plus
            // one month, so a null sent on one day yields an expiry one month later.
            set => ValidTo = value ?? DateTime.UtcNow.Date.AddMonths(1);
        }
        /// <summary>
        /// IsActive is the inverse of Inactive: setting IsActive true stores Inactive false.
        /// </summary>
        public bool IsActive { get => !Inactive; set => Inactive = !value; }
    }

    /// <summary>
    /// Every field starts at zero or false until the producer fills it.
    /// </summary>
    public class StoreAdminKpiSummary
    {
        public int TodayOrdersCount { get; set; }
        public decimal TodayRevenue { get; set; }
        public int MonthOrdersCount { get; set; }
        public decimal MonthRevenue { get; set; }
        public decimal AverageTicket { get; set; }
        public int ActiveCouponsCount { get; set; }
        public int ActiveOffersCount { get; set; }
        public int ActiveProductsCount { get; set; }
        public bool MercadoPagoConfigured { get; set; }
        public bool ZipnovaConfigured { get; set; }
        public bool BankTransferConfigured { get; set; }
    }
}
