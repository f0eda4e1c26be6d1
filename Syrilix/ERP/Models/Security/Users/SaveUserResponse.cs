/*
 * Reply to a user save with the entity identifier and its row version.
 */
namespace Syrilix.ERP.Models.Security.Users;

public class SaveUserResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
