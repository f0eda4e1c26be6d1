/*
 * Deletion request with a nullable client id, answered with the entity id and row version.
 */
namespace Syrilix.ERP.Models.Admin.Client
{
    public class DeleteClientRequest
    {
        public Guid? ClientId { get; set; }
    }
    public class DeleteClientResponse
    {
        public Guid EntityId { get; set; }
        public uint RowVersion { get; set; }
    }
}
