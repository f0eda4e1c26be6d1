namespace Syrilix.ERP.Models.Stock;

/// <summary>
/// Init-only record: values are fixed once built; derive a changed copy with a with-expression.
/// </summary>
public record AdjustStockRequest()
{
    public Guid ProductId { get; init; }
    public Guid WarehouseId { get; init; }
    public decimal Quantity { get; init; }
    public string StockMovementTypeCode { get; init; }
    public string Reference { get; init; }
    public string Observations { get; init; }

    /// <summary>
    /// Solo para administradores: ignora la validación de stock negativo (ej. devoluciones, ajustes manuales).
    /// </summary>
    public bool Force { get; init; }
}
