/*
 * The result of a login: user and tenant identity, admin flags, access and refresh tokens, roles,
 * active app modules and permissions. It also has flags for a pending two-factor step or a
 * required password change, and a quota-exceeded timestamp.
 */
namespace Syrilix.ERP.Models.Security.Authentication;

public class LoginResponse
{
    public Guid UserId { get; set; }
    public Guid TenantId { get; set; }
    public string? UserName { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? FullName { get; set; }
    public string? CompanyName { get; set; }
    public string? Email { get; set; }
    public bool IsSystems { get; set; }
    public bool IsHostAdmin { get; set; }
    public bool IsSuperAdmin { get; set; }

    public string? Token { get; set; }
    public List<Guid> RoleIds { get; set; } = new();
    public string? RoleName { get; set; }
    public string? AvatarUrl { get; set; }
    public HashSet<string> ActiveAppModules { get; set; } = new();
    /// <summary>
    /// Maps each permission key to an integer value.
    /// </summary>
    public Dictionary<string, int> Permissions { get; set; } = new();
    public string? SchemaName { get; set; }
    public string? HardwareId { get; set; }
    public bool RequiresTwoFactor { get; set; }
    public string? TwoFactorChallengeToken { get; set; }
    public bool PasswordChangeRequired { get; set; }
    /// <summary>
    /// Nullable, so it stays null unless a time is set.
    /// </summary>
    public DateTime? UserQuotaExceededSince { get; set; }

    public string? RefreshToken { get; set; }
}
