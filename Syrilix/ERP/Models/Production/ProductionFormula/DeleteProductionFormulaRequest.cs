namespace Syrilix.ERP.Models.Production.ProductionFormula;

/// <summary>
/// Request to delete a production formula.
/// </summary>
public class DeleteProductionFormulaRequest
{
    /// <summary>
    /// The unique identifier of the formula.
    /// </summary>
    public Guid FormulaId { get; set; }
}

/// <summary>
/// Response for delete production formula.
/// </summary>
public class DeleteProductionFormulaResponse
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
