/*
 * Returns the signed-in user's identity, roles, permissions and token, or, when RequiresTwoFactor
 * is set, a challenge token for a second step. Token and TwoFactorChallengeToken are marked with
 * SensitiveAttribute.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Security.Authentication;

public class LoginResponse
{
    public Guid UserId { get; set; }
    public string? UserName { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? FullName { get; set; }
    public string? CompanyName { get; set; }
    public string? Email { get; set; }
    public bool IsSystems { get; set; }
    public bool IsHostAdmin { get; set; }
    public bool IsSuperAdmin { get; set; }
    /// <summary>
    /// RoleIds and Permissions start as empty collections, not null.
    /// </summary>
    public List<Guid> RoleIds { get; set; } = new();
    /// <summary>
    /// Maps each permission key to an int, and no meaning for the values is defined here.
    /// </summary>
    public Dictionary<string, int> Permissions { get; set; } = new();
    [SensitiveAttribute]
    public string? Token { get; set; }
    public string? RoleName { get; set; }
    public string? AvatarUrl { get; set; }
    public bool PasswordChangeRequired { get; set; }
    public string? CultureCode { get; set; }
    public bool RequiresTwoFactor { get; set; }
    [SensitiveAttribute]
    public string? TwoFactorChallengeToken { get; set; }
}
