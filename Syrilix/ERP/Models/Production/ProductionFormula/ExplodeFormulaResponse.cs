namespace Syrilix.ERP.Models.Production.ProductionFormula;

/// <summary>
/// Response containing the calculated material requirements with stock status.
/// </summary>
public class ExplodeFormulaResponse
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid FormulaId { get; set; }

    /// <summary>
    /// The quantity to produce used for scaling.
    /// </summary>
    public decimal QuantityToProduce { get; set; }

    /// <summary>
    /// The list of material requirements.
    /// </summary>
    public List<MaterialRequirement> Requirements { get; set; } = null!;
}

/// <summary>
/// Material requirement calculated from BOM explosion.
/// </summary>
public class MaterialRequirement
{
    /// <summary>
    /// The unique identifier of the product.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The product name.
    /// </summary>
    public string ProductName { get; set; } = null!;

    /// <summary>
    /// The total quantity required.
    /// </summary>
    public decimal RequiredQuantity { get; set; }

    /// <summary>
    /// The measurement unit.
    /// </summary>
    public string Unit { get; set; } = null!;

    /// <summary>
    /// The explosion nesting level (0 = direct material, 1 = level 1 sub-assembly component, etc.).
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// The current stock level available in the selected warehouse balance.
    /// </summary>
    public decimal CurrentStock { get; set; }

    /// <summary>
    /// Determines whether there is enough stock to fulfill the requirement.
    /// </summary>
    public bool IsSufficientStock { get; set; }

    /// <summary>
    /// The deficit quantity if stock is insufficient (zero if stock is sufficient).
    /// </summary>
    public decimal MissingQuantity { get; set; }
}
