/*
 * Returns the saved client's entity id together with its row version.
 */
namespace Syrilix.ERP.Models.Admin.Client
{
    public class SaveClientResponse
    {
        public Guid EntityId { get; set; }
        public uint RowVersion { get; set; }
    }
}
