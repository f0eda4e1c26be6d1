using System;
namespace Syrilix.ERP.Models.Admin.Product;
/// <summary>Request para solicitar los datos detallados de un artículo específico.</summary>
public class GetProductRequest
{
    /// <summary>Identificador único del artículo solicitado en el catálogo interno mediante su GUID.</summary>
    public Guid? ProductId { get; set; }
    /// <summary>Código corto o identificador legible por humanos que referencia al artículo en el negocio.</summary>
    public int? ProductCode { get; set; }
    /// <summary>Código de barras del artículo para búsqueda directa en el terminal de ventas.</summary>
    public string BarCode { get; set; } = string.Empty;
    /// <summary>Canal de venta para resolver precios: InStore (precio normal) o Web (precio web si configurado).</summary>
    public string SalesChannel { get; set; } = "InStore";
    /// <summary>Filtra opcionalmente si el artículo está activo (true) o inactivo/borrado lógicamente (false). Nulo devuelve cualquier estado.</summary>
    public bool? Active { get; set; }
}
