/*
 * The refresh token, marked Sensitive, plus an optional hardware id, used to renew access.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Security.Authentication;

public class RefreshTokenRequest
{
    [Sensitive]
    public string RefreshToken { get; set; } = string.Empty;
    public string? HardwareId { get; set; }
}
