/*
 * Identifies a single user by id.
 */
namespace Syrilix.Tenant.Models.Security.Users;

public class GetUserRequest
{
    public Guid UserId { get; set; }
}
