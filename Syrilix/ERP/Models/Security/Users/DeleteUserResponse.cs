/*
 * Reply to a user delete, carrying the entity identifier and its row version.
 */
namespace Syrilix.ERP.Models.Security.Users;

public class DeleteUserResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
