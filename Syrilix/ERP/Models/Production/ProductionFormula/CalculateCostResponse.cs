namespace Syrilix.ERP.Models.Production.ProductionFormula;

/// <summary>
/// Response containing calculated cost and price.
/// </summary>
public class CalculateCostResponse
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid FormulaId { get; set; }

    /// <summary>
    /// The total direct cost of all ingredients.
    /// </summary>
    public decimal DirectCost { get; set; }

    /// <summary>
    /// The total indirect cost (labor + overhead + equipment + other).
    /// </summary>
    public decimal TotalIndirectCost { get; set; }

    /// <summary>
    /// The sum of direct and indirect costs.
    /// </summary>
    public decimal TotalCost { get; set; }

    /// <summary>
    /// The suggested selling price based on the desired margin.
    /// </summary>
    public decimal SuggestedPrice { get; set; }
}
