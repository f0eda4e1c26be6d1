namespace Syrilix.ERP.Models.Production.ProductionFormula;

/// <summary>
/// Request to calculate multi-level Bill of Materials (BOM) explosion.
/// </summary>
public class CalculateBomExplosionRequest
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid FormulaId { get; set; }

    /// <summary>
    /// The output quantity to produce.
    /// </summary>
    public decimal Quantity { get; set; }
}

/// <summary>
/// Represents a projected ingredient line in the multi-level Bill of Materials (BOM) explosion.
/// </summary>
public class BomExplosionItemDto
{
    /// <summary>
    /// The product ingredient identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The product name.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// The calculated total quantity required for the production batch.
    /// </summary>
    public decimal QuantityRequired { get; set; }

    /// <summary>
    /// The unit of measurement identifier.
    /// </summary>
    public Guid UnitId { get; set; }

    /// <summary>
    /// The unit measurement abbreviation or name.
    /// </summary>
    public string UnitName { get; set; } = string.Empty;

    /// <summary>
    /// The current available stock level in inventory for this ingredient.
    /// </summary>
    public decimal CurrentStock { get; set; }

    /// <summary>
    /// Determines if current inventory stock is sufficient to fulfill the requirement.
    /// </summary>
    public bool IsEnoughStock => CurrentStock >= QuantityRequired;
}
