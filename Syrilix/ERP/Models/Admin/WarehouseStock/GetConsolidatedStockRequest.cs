namespace Syrilix.ERP.Models.Admin.WarehouseStock;

/// <summary>
/// Petición para consultar el stock consolidado de productos en todos los almacenes.
/// </summary>
public class GetConsolidatedStockRequest
{
    /// <summary>
    /// ID del producto específico (opcional)
    /// </summary>
    public Guid? ProductId { get; set; }

    /// <summary>
    /// Filtro por nombre, SKU o código de barras del producto
    /// </summary>
    public string SearchTerm { get; set; }

    /// <summary>
    /// ID del almacén actual donde se está trabajando (opcional).
    /// El stock de este almacén aparecerá resaltado en el desglose.
    /// </summary>
    public Guid? CurrentWarehouseId { get; set; }
}
