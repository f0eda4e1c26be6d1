/*
 * The current and new password for a password change. Both carry the Sensitive attribute from the
 * shared serialization namespace.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Security.Authentication;

public class ChangePasswordRequest
{
    [Sensitive]
    public string CurrentPassword { get; set; } = string.Empty;

    [Sensitive]
    public string NewPassword { get; set; } = string.Empty;
}
