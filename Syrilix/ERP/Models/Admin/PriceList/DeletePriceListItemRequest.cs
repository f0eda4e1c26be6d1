/*
 * Identifies the price list item that a delete operation should act on.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class DeletePriceListItemRequest
{
    public Guid Id { get; set; }
}
