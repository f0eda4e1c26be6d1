namespace Syrilix.Admin.Models.Devices;

/// <summary>
/// Device registered for the current user (GET api/devices).
/// </summary>
public class UserDeviceDto
{
}
