/*
 * Login result carrying the user's identity, role ids, a permission map keyed by string with
 * integer values, the issued tokens, two-factor and password-change flags, the tenant and its
 * active app modules.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.Auth;

public class AuthResponse
{
    public Guid UserId { get; set; }
    public string Username { get; set; } = string.Empty;

    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? FullName { get; set; }
    public string? Email { get; set; }
    public string? AvatarUrl { get; set; }
    public bool IsSuperAdmin { get; set; }
    public bool IsSystems { get; set; }
    public bool IsHostAdmin { get; set; }
    public string? RoleName { get; set; }
    public List<Guid> RoleIds { get; set; } = new();
    public Dictionary<string, int> Permissions { get; set; } = new();

    /// <summary>
    /// Each token field here is tagged Sensitive; RefreshToken pairs with
    /// RefreshTokenRequest.RefreshToken.
    /// </summary>
    [Sensitive]
    public string Token { get; set; } = string.Empty;

    [Sensitive]
    public string? RefreshToken { get; set; }

    /// <summary>
    /// When this is true, TwoFactorChallengeToken pairs with the ChallengeToken field of
    /// Verify2FaRequest.
    /// </summary>
    public bool RequiresTwoFactor { get; set; }

    [Sensitive]
    public string? TwoFactorChallengeToken { get; set; }

    public bool RequiresPasswordChange { get; set; }

    public bool PasswordChangeRequired { get; set; }
    public Guid TenantId { get; set; }
    public string? TenantSlug { get; set; }
    public DateTime? UserQuotaExceededSince { get; set; }
    public List<string> ActiveAppModules { get; set; } = new();
}
