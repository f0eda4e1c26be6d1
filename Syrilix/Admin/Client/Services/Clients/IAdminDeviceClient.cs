/*
 * Declares admin operations on user devices: validating a hardware id for a tenant, listing
 * devices, registering one, and deactivating one by Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Devices;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminDeviceClient
{
    /// <summary>
    /// Both the tenant id and the hardware id are required. There is no auth token, and the result
    /// is a nullable LicenseValidationResult.
    /// </summary>
    Task<LicenseValidationResult?> ValidateDeviceAsync(
        Guid tenantId,
        string hardwareId,
        CancellationToken ct = default);

    Task<List<UserDeviceDto>> GetDevicesAsync(
        string? authToken = null,
        CancellationToken ct = default);

    /// <summary>
    /// Register and deactivate report their outcome only as a bool.
    /// </summary>
    Task<bool> RegisterDeviceAsync(
        RegisterDeviceRequest request,
        string? authToken = null,
        CancellationToken ct = default);

    Task<bool> DeactivateDeviceAsync(
        Guid id,
        string? authToken = null,
        CancellationToken ct = default);
}
