namespace Syrilix.ERP.Models.Production.ProductionFormula;

public class ProductionFormulaSummaryDto
{
}
