/*
 * Price sources numbered 0 to 5; BasePrice is zero, so it is the default value.
 */
namespace Syrilix.ERP.Models.Pricing
{
    public enum PriceSource
    {
        BasePrice = 0,
        DefaultPriceList = 1,
        ClientPriceList = 2,
        ClientSpecialPrice = 3,
        Promotional = 4,
        ScalePrice = 5
    }
}
