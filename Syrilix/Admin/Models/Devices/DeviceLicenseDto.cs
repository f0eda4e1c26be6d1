/*
 * Carries one tenant-scoped device record: identifiers, a display name, two status flags and two
 * optional timestamps.
 */
namespace Syrilix.Admin.Models.Devices;

/// <summary>
/// DTO de acceso de dispositivo.
/// </summary>
public class DeviceLicenseDto
{
    public Guid Id { get; set; }
    public Guid TenantId { get; set; }
    public string HardwareId { get; set; } = string.Empty;
    public string DeviceName { get; set; } = string.Empty;
    public bool IsAuthorized { get; set; }
    /// <summary>
    /// Set independently of IsAuthorized, so both flags can be true at once.
    /// </summary>
    public bool IsInactive { get; set; }
    public DateTime? RegisteredAt { get; set; }
    public DateTime? LastSeenAt { get; set; }
}
