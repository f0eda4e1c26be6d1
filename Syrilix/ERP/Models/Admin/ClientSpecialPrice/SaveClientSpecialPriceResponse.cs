/*
 * Returns the saved special price's entity id and its row version.
 */
namespace Syrilix.ERP.Models.Admin.ClientSpecialPrice
{
    public class SaveClientSpecialPriceResponse
    {
        public Guid EntityId { get; set; }
        public uint RowVersion { get; set; }
    }
}
