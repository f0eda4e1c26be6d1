using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Production.ProductionFormula;

/// <summary>
/// Request for searching production formulas with filter and pagination capabilities.
/// </summary>
public class SearchProductionFormulaRequest : PagedRequest
{
    /// <summary>
    /// Filter by formula name.
    /// </summary>
    public string? Name { get; init; }

    /// <summary>
    /// Filter by formula status (active or inactive).
    /// </summary>
    public bool? Status { get; init; }

    /// <summary>
    /// Filter by product to be manufactured identifier.
    /// </summary>
    public Guid? ProductId { get; init; }
}
