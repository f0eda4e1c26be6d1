/*
 * Password reset input: email, reset token and new password, with the latter two tagged Sensitive,
 * plus an optional tenant id or slug.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.Auth;

public class AdminResetPasswordRequest
{
    public string Email { get; set; } = string.Empty;

    [Sensitive]
    public string Token { get; set; } = string.Empty;

    [Sensitive]
    public string NewPassword { get; set; } = string.Empty;
    public Guid? TenantId { get; set; }
    public string? TenantSlug { get; set; }
}
