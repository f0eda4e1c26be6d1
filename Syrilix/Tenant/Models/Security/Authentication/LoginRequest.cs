/*
 * Holds a user name, a sensitive password and a remember-me flag. null! only silences the nullable
 * warning, so both strings stay null until they are set.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Security.Authentication;

public class LoginRequest
{
    public string UserName { get; set; } = null!;
    [SensitiveAttribute]
    public string Password { get; set; } = null!;
    public bool RememberMe { get; set; }
}
