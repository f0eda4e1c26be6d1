namespace Syrilix.Shared.AFIP.DTOs;

/// <summary>
/// Punto de venta habilitado en WSFE.
/// </summary>
public class PointOfSaleInfo
{
    /// <summary>
    /// Número de punto de venta.
    /// </summary>
    public int Number { get; set; }

    /// <summary>
    /// Tipo de emisión del punto de venta.
    /// </summary>
    public string? EmissionType { get; set; }

    /// <summary>
    /// Indica si el punto de venta está bloqueado.
    /// </summary>
    public bool IsBlocked { get; set; }
}

/// <summary>
/// Moneda habilitada en WSFE.
/// </summary>
public class CurrencyInfo
{
    /// <summary>
    /// Código de la moneda (por ejemplo "PES").
    /// </summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>
    /// Descripción de la moneda.
    /// </summary>
    public string? Desc { get; set; }
}

/// <summary>
/// Alícuota de IVA habilitada en WSFE.
/// </summary>
public class IvaRateInfo
{
    /// <summary>
    /// Código de la alícuota.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Descripción de la alícuota.
    /// </summary>
    public string? Desc { get; set; }
}

/// <summary>
/// Tipo de comprobante habilitado en WSFE.
/// </summary>
public class InvoiceTypeInfo
{
    /// <summary>
    /// Código del tipo de comprobante.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Descripción del tipo de comprobante.
    /// </summary>
    public string? Desc { get; set; }
}

/// <summary>
/// Tipo de documento habilitado en WSFE.
/// </summary>
public class DocumentTypeInfo
{
    /// <summary>
    /// Código del tipo de documento.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Descripción del tipo de documento.
    /// </summary>
    public string? Desc { get; set; }
}
