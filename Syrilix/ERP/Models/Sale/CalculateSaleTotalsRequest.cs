/*
 * Input for computing sale totals: product lines, a discount, a surcharge and whether IVA is
 * included.
 */
using Syrilix.ERP.Models.Shared;

namespace Syrilix.ERP.Models.Sale;

public class CalculateSaleTotalsRequest
{
    public List<ProductModel> SaleProducts { get; set; } = new();
    public decimal Discount { get; set; }
    public decimal Surcharge { get; set; }
    /// <summary>
    /// Defaults to true, so IVA is included unless a caller turns it off.
    /// </summary>
    public bool CalculateWithIva { get; set; } = true;
}
