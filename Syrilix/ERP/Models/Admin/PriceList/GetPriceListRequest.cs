/*
 * Identifies the price list whose details a lookup should return.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class GetPriceListRequest
{
    public Guid Id { get; set; }
}
