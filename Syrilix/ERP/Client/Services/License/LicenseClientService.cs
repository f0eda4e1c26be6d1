/*
 * Asks a license server whether a hardware id is authorised for a tenant, and always returns a
 * LicenseValidationResult when a response arrives. Bad input, a 401 and other failure status codes
 * each give an invalid result without reading the body. A successful body is read as a JSON
 * envelope. A nested result in it is returned as it stands; otherwise the result is built from a
 * boolean flag.
 */
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Syrilix.Shared.Security;
using Syrilix.Shared.Security.License;
using System;
using System.Net.Http;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Threading;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Client.Services.License;

public class LicenseClientService : ILicenseClientService
{
    private readonly HttpClient _httpClient;

    public LicenseClientService(HttpClient httpClient)
    {
        // A null client is refused at construction, so later calls can use it without a null
        // check.
        _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
    }

    public async Task<LicenseValidationResult> ValidateDeviceAsync(string hardwareId, Guid tenantId, CancellationToken ct = default)
    {
        // This input check needs no network call. The result still echoes the given hardware id
        // for display.
        if (string.IsNullOrEmpty(hardwareId) || tenantId == Guid.Empty)
        {
            return new LicenseValidationResult
            {
                IsValid = false,
                HardwareIdForDisplay = hardwareId,
                ErrorMessage = "Identificador de dispositivo o inquilino no válidos.",
            };
        }

        // The path is relative, so it resolves against the client's BaseAddress. The hardware id
        // is escaped because it can hold reserved URI characters. A Guid's default format needs no
        // escaping.
        var endpoint = $"devices/validate?tenantId={tenantId}&hardwareId={Uri.EscapeDataString(hardwareId)}";

        using var request = new HttpRequestMessage(HttpMethod.Get, endpoint);

        var response = await _httpClient.SendAsync(request, ct).ConfigureAwait(false);

        // A 401 is checked before the general success test so that it gets its own localised
        // message.
        if (response.StatusCode == HttpStatusCode.Unauthorized)
        {
            return new LicenseValidationResult
            {
                IsValid = false,
                HardwareIdForDisplay = hardwareId,
                ErrorMessage = Msg.Get(Err.Auth.DeviceUnauthorizedOrInvalidLicense),
            };
        }

        if (!response.IsSuccessStatusCode)
        {
            return new LicenseValidationResult
            {
                IsValid = false,
                HardwareIdForDisplay = hardwareId,
                ErrorMessage = $"Error de comunicación con el servidor de licencias (Código HTTP: {response.StatusCode}).",
            };
        }

        // A JSON body of null deserialises to a null payload, which the code below treats as not
        // authorised.
        var payload = await response.Content.ReadFromJsonAsync<DeviceValidatePayload>(JsonHelper.DefaultOptions, ct).ConfigureAwait(false);

        // A full result sent by the server wins over the flat fields and is returned unchanged.
        if (payload?.Data != null)
        {
            return payload.Data;
        }

        // If the IsAuthorized flag is missing, the device counts as not authorised. An authorised
        // device gets only the Erp module.
        bool isAuthorized = payload?.IsAuthorized ?? false;
        return new LicenseValidationResult
        {
            IsValid = isAuthorized,
            HardwareIdForDisplay = hardwareId,
            Modules = isAuthorized ? LicenseModule.Erp : LicenseModule.None,
            ErrorMessage = isAuthorized ? null : (payload?.Error ?? "Dispositivo no autorizado."),
        };
    }

    /// <summary>
    /// Only the fields read above are deserialised. Their names rely on the matching in
    /// JsonHelper.DefaultOptions.
    /// </summary>
    private sealed class DeviceValidatePayload
    {
        public bool? IsAuthorized { get; set; }
        public string? Error { get; set; }
        public LicenseValidationResult? Data { get; set; }
    }
}
