namespace Syrilix.ERP.Models.Production.ProductionFormula;

/// <summary>
/// Request to retrieve a specific production formula.
/// </summary>
public class GetProductionFormulaRequest
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid FormulaId { get; set; }
}

/// <summary>
/// Response containing the production formula details.
/// </summary>
public class GetProductionFormulaResponse
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid FormulaId { get; set; }

    /// <summary>
    /// The product to be manufactured identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The name of the product to be manufactured.
    /// </summary>
    public string ProductName { get; set; } = null!;

    /// <summary>
    /// The formula name.
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Additional details or instructions.
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Batch output quantity.
    /// </summary>
    public int OutputQuantity { get; set; }

    /// <summary>
    /// Unit of measurement.
    /// </summary>
    public string OutputUnit { get; set; } = null!;

    /// <summary>
    /// Status to indicate active or inactive.
    /// </summary>
    public bool Active { get; set; }

    /// <summary>
    /// Recipe version.
    /// </summary>
    public int Version { get; set; }

    /// <summary>
    /// The total direct cost of all ingredients.
    /// </summary>
    public decimal DirectCost { get; set; }

    /// <summary>
    /// Labor cost per unit.
    /// </summary>
    public decimal LaborCostPerUnit { get; set; }

    /// <summary>
    /// Overhead cost per unit.
    /// </summary>
    public decimal OverheadCostPerUnit { get; set; }

    /// <summary>
    /// Equipment cost per unit.
    /// </summary>
    public decimal EquipmentCostPerUnit { get; set; }

    /// <summary>
    /// Miscellaneous cost per unit.
    /// </summary>
    public decimal OtherCostPerUnit { get; set; }

    /// <summary>
    /// The total indirect cost (labor + overhead + equipment + other).
    /// </summary>
    public decimal TotalIndirectCost { get; set; }

    /// <summary>
    /// The sum of direct and indirect costs.
    /// </summary>
    public decimal TotalCost { get; set; }

    /// <summary>
    /// The desired profit margin percentage.
    /// </summary>
    public decimal DesiredMarginPercentage { get; set; }

    /// <summary>
    /// The suggested selling price based on the desired margin.
    /// </summary>
    public decimal SuggestedPrice { get; set; }

    /// <summary>
    /// Estimated manufacturing time in minutes.
    /// </summary>
    public int EstimatedTimeMinutes { get; set; }

    /// <summary>
    /// Concurrency version control.
    /// </summary>
    public uint RowVersion { get; set; }

    /// <summary>
    /// List of ingredients belonging to this production formula.
    /// </summary>
    public List<FormulaIngredientDto> Ingredients { get; set; } = null!;
}

/// <summary>
/// Data transfer object representing a formula ingredient.
/// </summary>
public class FormulaIngredientDto
{
    /// <summary>
    /// The ingredient record identifier.
    /// </summary>
    public Guid IngredientId { get; set; }

    /// <summary>
    /// The product ingredient identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The name of the product ingredient.
    /// </summary>
    public string ProductName { get; set; } = null!;

    /// <summary>
    /// Required quantity of the ingredient.
    /// </summary>
    public decimal Quantity { get; set; }

    /// <summary>
    /// Measurement unit identifier.
    /// </summary>
    public Guid UnitId { get; set; }

    /// <summary>
    /// Measurement unit name.
    /// </summary>
    public string UnitName { get; set; } = null!;

    /// <summary>
    /// Whether the ingredient is optional or not.
    /// </summary>
    public bool IsOptional { get; set; }

    /// <summary>
    /// Wastage percentage.
    /// </summary>
    public decimal WastagePercentage { get; set; }

    /// <summary>
    /// Cost of this ingredient unit from stock history.
    /// </summary>
    public decimal UnitCost { get; set; }

    /// <summary>
    /// Extended cost of this ingredient (UnitCost * Quantity).
    /// </summary>
    public decimal TotalCost { get; set; }
}
