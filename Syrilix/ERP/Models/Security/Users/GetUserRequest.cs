/*
 * Asks for one user by a non-nullable identifier.
 */
namespace Syrilix.ERP.Models.Security.Users;

public class GetUserRequest
{
    public Guid UserId { get; set; }
}
