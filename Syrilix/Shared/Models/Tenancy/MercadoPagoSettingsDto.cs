using Syrilix.Shared.Serialization;

namespace Syrilix.Shared.Models.Tenancy;

/// <summary>
/// Representa la configuración de credenciales de Mercado Pago para una organización específica.
/// </summary>
public record MercadoPagoSettingsDto
{
    /// <summary>
    /// Token de acceso de Mercado Pago (Access Token).
    /// Es el token secreto proporcionado por Mercado Pago que permite realizar operaciones en la cuenta del comercio.
    /// </summary>
    [Sensitive]
    public string? AccessToken { get; init; }

    /// <summary>
    /// Clave pública de Mercado Pago (Public Key).
    /// Se utiliza del lado del cliente para inicializar la integración con Mercado Pago.
    /// </summary>
    public string? PublicKey { get; init; }

    /// <summary>
    /// Indica si se debe utilizar el entorno de prueba o sandbox.
    /// </summary>
    public bool UseSandbox { get; init; } = true;
}

/// <summary>
/// Configuración de Point Smart API (Banco Nación) de Posnet Inteligente.
/// </summary>
public record PosNetSettingsDto
{
    /// <summary>
    /// API key del API Gateway de Banco Nación.
    /// </summary>
    [Sensitive]
    public string? ApiKey { get; init; }

    /// <summary>
    /// MerchantID (ej: "12345678-001").
    /// </summary>
    public string? MerchantId { get; init; }

    /// <summary>
    /// TerminalId (ej: "PNTEST01").
    /// </summary>
    public string? TerminalId { get; init; }

    /// <summary>
    /// Ambiente: "sandbox" o "production".
    /// </summary>
    public string Environment { get; init; } = "sandbox";
}

/// <summary>
/// Configuración de ARCA (Agencia de Recaudación y Control Aduanero) para facturación electrónica.
/// Antes conocida como AFIP.
/// </summary>
public record ArcaSettingsDto
{
    /// <summary>
    /// URL del servicio WSAA (autenticación).
    /// Produccion: https://wsaa.afip.gov.ar/ws/services/LoginCmsService
    /// Testing: https://wsaahomo.afip.gov.ar/ws/services/LoginCmsService
    /// </summary>
    public string? WsaaUrl { get; init; }

    /// <summary>
    /// URL del servicio WSW (facturación).
    /// Produccion: https://serviciosweb.afip.gov.ar/wsfev1/service.asmx
    /// Testing: https://wswhomo.afip.gov.ar/wsfev1/service.asmx
    /// </summary>
    public string? WswUrl { get; init; }

    /// <summary>
    /// URL del servicio de consulta de padrón.
    /// </summary>
    public string? PadronUrl { get; init; }

    /// <summary>
    /// Punto de venta asignado por ARCA.
    /// </summary>
    public int? PointOfSale { get; set; }

    /// <summary>
    /// Límite consumidor - efectivo.
    /// </summary>
    public decimal? ConsumerCashLimit { get; init; }

    /// <summary>
    /// Límite consumidor - digital.
    /// </summary>
    public decimal? ConsumerElectronicLimit { get; init; }
}
