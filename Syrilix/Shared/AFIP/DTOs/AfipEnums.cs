using System.Text.Json.Serialization;

namespace Syrilix.Shared.AFIP.DTOs;

/// <summary>
/// Each member picks which extra node, if any, the invoice informs. Values are explicit and fixed.
/// </summary>
public enum InvoiceASubtype
{
    /// <summary>Factura A emitida a un RI sin condiciones especiales. No informa nodo adicional.</summary>
    Standard = 0,

    /// <summary>Factura A con retenciones — emisor designado como Agente de Retención. Informa nodo RetencionIva.</summary>
    SubjectToWithholding = 1,

    /// <summary>Factura A con pago a CBU informado por RG 5.782/25 — emisor designado Agente de Información. Informa nodo InformacionAdicional.</summary>
    PaymentToInformedCbu = 2,
}
