/*
 * Summarizes a production formula: its name, the product it yields, an integer output quantity
 * with its unit, the total cost and a status string.
 */
namespace Syrilix.ERP.Models.Production.ProductionFormula;

public class ProductionFormulaSummaryDto
{
    public Guid FormulaId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string ProductName { get; set; } = string.Empty;
    public int OutputQuantity { get; set; }
    public string OutputUnit { get; set; } = string.Empty;
    public decimal TotalCost { get; set; }
    public string Status { get; set; } = string.Empty;
}
