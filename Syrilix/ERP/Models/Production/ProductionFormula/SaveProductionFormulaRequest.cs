namespace Syrilix.ERP.Models.Production.ProductionFormula;

/// <summary>
/// Request to save a production formula.
/// </summary>
public class SaveProductionFormulaRequest
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid? FormulaId { get; set; }

    /// <summary>
    /// The product to be manufactured identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The formula name.
    /// </summary>
    public string? Name { get; set; }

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
    public string? OutputUnit { get; set; }

    /// <summary>
    /// Status to indicate active or inactive.
    /// </summary>
    public bool Active { get; set; }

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
    /// The desired profit margin percentage.
    /// </summary>
    public decimal DesiredMarginPercentage { get; set; }

    /// <summary>
    /// Estimated manufacturing time in minutes.
    /// </summary>
    public int EstimatedTimeMinutes { get; set; }

    /// <summary>
    /// The suggested selling price based on the desired margin.
    /// </summary>
    public decimal SuggestedPrice { get; set; }

    /// <summary>
    /// Concurrency version control.
    /// </summary>
    public uint RowVersion { get; set; }

    /// <summary>
    /// List of ingredients belonging to this production formula.
    /// </summary>
    public List<SaveFormulaIngredientDto> Ingredients { get; set; } = [];
}

/// <summary>
/// Data transfer object representing a formula ingredient to be saved.
/// </summary>
public class SaveFormulaIngredientDto
{
    /// <summary>
    /// The ingredient record identifier.
    /// </summary>
    public Guid? IngredientId { get; set; }

    /// <summary>
    /// The product ingredient identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// Required quantity of the ingredient.
    /// </summary>
    public decimal Quantity { get; set; }

    /// <summary>
    /// Measurement unit identifier.
    /// </summary>
    public Guid UnitId { get; set; }

    /// <summary>
    /// Display order sequence.
    /// </summary>
    public int Sequence { get; set; }

    /// <summary>
    /// Whether the ingredient is optional or not.
    /// </summary>
    public bool IsOptional { get; set; }

    /// <summary>
    /// Wastage percentage.
    /// </summary>
    public decimal WastagePercentage { get; set; }

    /// <summary>
    /// Optional manufacturing observations.
    /// </summary>
    public string? Notes { get; set; }

    /// <summary>
    /// Determines whether the ingredient should be deleted.
    /// </summary>
    public bool IsDeleted { get; set; }
}

/// <summary>
/// Response returned after saving a production formula.
/// </summary>
public class SaveProductionFormulaResponse
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid EntityId { get; set; }

    /// <summary>
    /// Concurrency version control.
    /// </summary>
    public uint RowVersion { get; set; }
}
