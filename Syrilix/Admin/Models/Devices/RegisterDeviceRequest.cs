namespace Syrilix.Admin.Models.Devices;

/// <summary>
/// Registration of a device (POST api/devices).
/// </summary>
public class RegisterDeviceRequest
{
}
