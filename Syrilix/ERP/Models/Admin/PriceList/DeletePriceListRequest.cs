/*
 * Identifies the price list that a delete operation should act on.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class DeletePriceListRequest
{
    public Guid Id { get; set; }
}
