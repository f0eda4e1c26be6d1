/*
 * Names the user to delete, and the response returns the entity id and its RowVersion.
 */
namespace Syrilix.Tenant.Models.Security.Users;

public class DeleteUserRequest
{
    public Guid? UserId { get; set; }
}

public class DeleteUserResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
