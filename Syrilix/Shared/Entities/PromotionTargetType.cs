/*
 * Three promotion target kinds numbered 1 to 3; the default value 0 names none.
 */
namespace Syrilix.Shared.Entities
{
    public enum PromotionTargetType
    {
        Product = 1,
        Category = 2,
        Brand = 3
    }
}
