/*
 * Holds the current and the new password for a password change, and both are marked with
 * SensitiveAttribute.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Security.Authentication;

public class ChangePasswordRequest
{
    [SensitiveAttribute]
    public string CurrentPassword { get; set; } = string.Empty;
    [SensitiveAttribute]
    public string NewPassword { get; set; } = string.Empty;
}
