/*
 * Device check input (a tenant and a hardware id) and an authorization result with an optional
 * code and error text.
 */
namespace Syrilix.Admin.Models.Devices;

public class ValidateDeviceRequest
{
    public Guid TenantId { get; set; }
    public string HardwareId { get; set; } = string.Empty;
}

public class LicenseValidationResult
{
    public bool IsAuthorized { get; set; }
    public string? Code { get; set; }
    public string? Error { get; set; }
}
