/*
 * Six price update modes numbered 1 to 6; the default value 0 matches no mode.
 */
namespace Syrilix.ERP.Models.Admin.Product
{
    public enum PriceUpdateMode
    {
        CostPercentage = 1,
        CostFixedAmount = 2,
        SalePercentage = 3,
        SaleFixedAmount = 4,
        DesiredMargin = 5,
        ExplicitOverrides = 6
    }
}
