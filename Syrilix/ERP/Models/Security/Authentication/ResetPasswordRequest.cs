using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Security.Authentication;

/// <summary>
/// The email, reset token and new password used to complete a password reset. The token and the
/// password carry the Sensitive attribute.
/// </summary>
public class ResetPasswordRequest
{
    public string Email { get; set; } = string.Empty;

    [Sensitive]
    public string Token { get; set; } = string.Empty;

    [Sensitive]
    public string NewPassword { get; set; } = string.Empty;
}
