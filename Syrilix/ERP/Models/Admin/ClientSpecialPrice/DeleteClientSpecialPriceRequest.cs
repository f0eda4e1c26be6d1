/*
 * Deletes one client special price by id; the response echoes the entity id and a 64-bit row
 * version.
 */
namespace Syrilix.ERP.Models.Admin.ClientSpecialPrice
{
    public class DeleteClientSpecialPriceRequest
    {
        public Guid Id { get; set; }
    }
    public class DeleteClientSpecialPriceResponse
    {
        public Guid EntityId { get; set; }
        public long RowVersion { get; set; }
    }
}
