/*
 * Describes one user session: whose it is, where it came from, when it expires and was last
 * active, and whether it was revoked.
 */
namespace Syrilix.Admin.Models.Sessions;

public class UserSessionDto
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public string? UserName { get; set; }
    public string? DeviceInfo { get; set; }
    public string? HardwareId { get; set; }
    public string? IpAddress { get; set; }
    /// <summary>
    /// Non-nullable, so an unset value reads as DateTime.MinValue.
    /// </summary>
    public DateTime ExpiresAt { get; set; }
    public DateTime LastActivityAt { get; set; }
    public bool IsRevoked { get; set; }
    public bool IsCurrent { get; set; }
    public DateTime? RevokedAt { get; set; }
    public string? RevokedBy { get; set; }
    public DateTime CreatedAt { get; set; }
}
