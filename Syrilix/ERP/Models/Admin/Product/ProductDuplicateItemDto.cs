using System;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductDuplicateItemDto
{
    public string GroupId { get; set; } = string.Empty;
    public DuplicateDetectionType DetectionType { get; set; }
    public string DuplicateKey { get; set; } = string.Empty;
    public Guid ProductId { get; set; }
    public int ProductCode { get; set; }
    public string Name { get; set; } = string.Empty;               // Nombre original de BD
    /// <summary>
    /// Starts empty rather than copied from Name.
    /// </summary>
    public string EditedName { get; set; } = string.Empty;        // Nombre renombrado y editable en UI
    public string? Barcode { get; set; }
    public string? EditedBarcode { get; set; }                     // Barcode mutable editable en UI
    public string? CategoryName { get; set; }
    public string? MarkName { get; set; }
    public decimal Price { get; set; }
    public decimal CostPrice { get; set; }
    public decimal TotalStock { get; set; }
    public int TotalSalesCount { get; set; }
    public int TotalPurchasesCount { get; set; }
    public int TotalMovementsCount { get; set; }
    /// <summary>
    /// Sum of the three counts. For example, 3 sales, 2 purchases and 5 movements give 10. It is
    /// recomputed on each read.
    /// </summary>
    public int TotalHistoricalReferences => TotalSalesCount + TotalPurchasesCount + TotalMovementsCount;
    public DateTime? LastUpdateDate { get; set; }
    public bool Inactive { get; set; }
    public bool IsSuggestedPrimary { get; set; } // True indica que tiene más movimientos para sugerir tomarlo como maestro
}
