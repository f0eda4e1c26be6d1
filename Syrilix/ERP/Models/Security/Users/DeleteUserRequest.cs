/*
 * Identifies the user to delete; the identifier is nullable, so a request may carry none.
 */
namespace Syrilix.ERP.Models.Security.Users;

public class DeleteUserRequest
{
    public Guid? UserId { get; set; }
}
