/*
 * Three promotion types numbered 1 to 3; the default value 0 matches none.
 */
namespace Syrilix.Shared.Entities
{
    public enum PromotionType
    {
        Percentage = 1,
        SecondUnitDiscount = 2,
        BuyXPayY = 3
    }
}
