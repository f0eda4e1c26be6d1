/*
 * Unlock input holding only the password, tagged with the Sensitive attribute.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.Auth;

public class AdminUnlockRequest
{
    [Sensitive]
    public string Password { get; set; } = string.Empty;
}
