/*
 * Declares a single call that validates a hardware identifier for a tenant.
 */
namespace Syrilix.ERP.Client.Services.License;

using Syrilix.Shared.Security.License;

public interface ILicenseClientService
{

   Task<LicenseValidationResult> ValidateDeviceAsync(string hardwareId, Guid tenantId, CancellationToken ct = default);
}
