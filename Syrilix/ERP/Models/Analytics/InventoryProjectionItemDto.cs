namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Proyección de stock de un producto (SKU).
/// </summary>
public class InventoryProjectionItemDto
{
    /// <summary>
    /// Identificador del producto.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// Nombre del producto.
    /// </summary>
    public string ProductName { get; set; } = string.Empty;

    /// <summary>
    /// Stock actual.
    /// </summary>
    public decimal CurrentStock { get; set; }

    /// <summary>
    /// Stock proyectado al final del horizonte de proyección.
    /// </summary>
    public decimal ProjectedStock { get; set; }

    /// <summary>
    /// Clasificación ABC: "A", "B" o "C".
    /// </summary>
    public string AbcClass { get; set; } = string.Empty;
}
