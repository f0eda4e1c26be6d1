/*
 * Carries the email, the reset token and the new password for a reset, and the token and password
 * are marked sensitive.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Security.Authentication;

public class ResetPasswordRequest
{
    public string Email { get; set; } = string.Empty;
    [SensitiveAttribute]
    public string Token { get; set; } = string.Empty;
    [SensitiveAttribute]
    public string NewPassword { get; set; } = string.Empty;
}
