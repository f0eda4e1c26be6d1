/*
 * One user session with its device, hardware and IP details, its creation, last activity and
 * expiry times, and flags for whether it is the current session and whether it is revoked.
 */
namespace Syrilix.ERP.Models.Security.Authentication;

public class UserSessionItem
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public string? DeviceInfo { get; set; }
    public string? HardwareId { get; set; }
    public string? IpAddress { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime LastActivityAt { get; set; }
    public DateTime ExpiresAt { get; set; }
    public bool IsCurrent { get; set; }
    public bool IsRevoked { get; set; }
}
