/*
 * Login input: username and a Sensitive-tagged password, an optional tenant id or slug and
 * hardware id, plus remember-me and desktop flags and a client type.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.Auth;

public class AuthRequest
{
    public string Username { get; set; } = string.Empty;

    [Sensitive]
    public string Password { get; set; } = string.Empty;
    public Guid? TenantId { get; set; }
    public string? TenantSlug { get; set; }
    public string? HardwareId { get; set; }
    public bool RememberMe { get; set; }
    public bool IsDesktop { get; set; }
    public string? ClientType { get; set; }
}
