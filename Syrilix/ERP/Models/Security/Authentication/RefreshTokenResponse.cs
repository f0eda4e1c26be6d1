/*
 * New access and refresh tokens, both marked Sensitive, with the access lifetime in minutes and
 * the active app modules.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Security.Authentication;

public class RefreshTokenResponse
{
    [Sensitive]
    public string AccessToken { get; set; } = string.Empty;

    [Sensitive]
    public string RefreshToken { get; set; } = string.Empty;
    public int ExpiresInMinutes { get; set; }
    /// <summary>
    /// A List here, while LoginResponse holds the same modules in a HashSet.
    /// </summary>
    public List<string> ActiveAppModules { get; set; } = new();
}
