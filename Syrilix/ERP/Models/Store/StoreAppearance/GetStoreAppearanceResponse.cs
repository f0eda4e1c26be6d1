/*
 * Returns a company's storefront appearance, covering the logo, font, theme and colors, cursors,
 * home and banner modes, hero section, benefits bar, about block, flash sale and FAQ content. Its
 * properties and their defaults match SaveStoreAppearanceRequest one for one, except that
 * CompanyId is not nullable here. A new instance therefore shows the same defaults as a fresh save
 * request. String properties without an initializer start as null, not as empty strings.
 */
namespace Syrilix.ERP.Models.Store.StoreAppearance;

public class GetStoreAppearanceResponse
{
    public Guid CompanyId { get; set; }
    public string LogoUrl { get; set; }
    public string TitleFontFamily { get; set; } = "'Montserrat', sans-serif";
    public string LogoDisplayMode { get; set; } = "Auto";
    public string ThemeMode { get; set; } = "Dark";
    public string PrimaryColor { get; set; } = "#5c67f7";
    public string SecondaryColor { get; set; } = "#e354d4";
    public string HeaderColor { get; set; }
    public string AnnouncementBar { get; set; }
    public string CustomCursorUrl { get; set; }
    public string CustomPointerCursorUrl { get; set; }

    /// <summary>
    /// Mode fields hold plain strings such as "Landing" or "Carousel"; nothing in this type limits
    /// them to a fixed set of values.
    /// </summary>
    public string HomeMode { get; set; } = "Landing";
    public string CursorType { get; set; } = "Default";
    public string PointerCursorType { get; set; } = "SameAsNormal";
    public string BannerLayoutMode { get; set; } = "Carousel";

    public string HeroTitle { get; set; }
    public string HeroSubtitle { get; set; }
    public string HeroImageUrl { get; set; }
    public string HeroButtonText { get; set; } = "Ver Catálogo";
    public string HeroButtonUrl { get; set; } = "/products";

    /// <summary>
    /// Each Show flag defaults to true, so the benefits bar, the about block and the store info
    /// block are on unless they are set to false.
    /// </summary>
    public bool ShowBenefitsBar { get; set; } = true;
    public string Benefit1Title { get; set; } = "Envíos Rápidos";
    public string Benefit1Desc { get; set; } = "Entregas a domicilio y retiro sin cargo";
    public string Benefit2Title { get; set; } = "Descuento por Transferencia";
    public string Benefit2Desc { get; set; } = "Ahorrá en tu compra pagando directo";
    public string Benefit3Title { get; set; } = "Medios de Pago";
    public string Benefit3Desc { get; set; } = "Tarjetas, cuotas y pagos digitales";
    public string Benefit4Title { get; set; } = "Atención Personalizada";
    public string Benefit4Desc { get; set; } = "Consultanos directamente por WhatsApp";

    public bool ShowAboutBlock { get; set; } = true;
    public string AboutTitle { get; set; } = "Sobre Nuestro Comercio";
    public string AboutDescription { get; set; }
    public string AboutImageUrl { get; set; }

    public bool ShowStoreInfoBlock { get; set; } = true;

    /// <summary>
    /// FlashSaleEnabled defaults to false, and FlashSaleEndAt is nullable, so an enabled sale can
    /// still have no end time in this object.
    /// </summary>
    public bool FlashSaleEnabled { get; set; }
    public DateTime? FlashSaleEndAt { get; set; }
    public string FlashSaleTitle { get; set; } = "⚡ Flash Sale por Tiempo Limitado";
    public string FlashSaleSubtitle { get; set; } = "Aprovechá descuentos exclusivos antes de que termine la cuenta regresiva";
    public string FlashSaleCtaText { get; set; } = "Ver Ofertas Flash";
    public string FlashSaleCtaUrl { get; set; } = "/products?offers=true";
    public string FaqJson { get; set; }
}
