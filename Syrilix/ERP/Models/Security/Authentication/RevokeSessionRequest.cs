/*
 * Identifies the user session to revoke.
 */
namespace Syrilix.ERP.Models.Security.Authentication;

public class RevokeSessionRequest
{
    public Guid SessionId { get; set; }
}
