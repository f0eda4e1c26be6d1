/*
 * Token refresh input: the Sensitive-tagged refresh token plus an optional hardware id and tenant
 * id.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.Auth;

public class RefreshTokenRequest
{
    [Sensitive]
    public string RefreshToken { get; set; } = string.Empty;
    public string? HardwareId { get; set; }
    public Guid? TenantId { get; set; }
}
