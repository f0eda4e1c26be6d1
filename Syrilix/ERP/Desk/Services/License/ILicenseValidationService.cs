using Syrilix.Shared.Security.License;

namespace Syrilix.ERP.Desk.Services.License;

/// <summary>
/// Validación de la licencia del dispositivo contra el servidor de licencias.
/// </summary>
public interface ILicenseValidationService
{
    /// <summary>Se dispara cuando la revalidación periódica detecta invalidez.</summary>
    event Action<LicenseValidationResult>? OnLicenseInvalid;

    /// <summary>
    /// Invalidity found by these periodic checks is reported through OnLicenseInvalid, not returned
    /// to a caller.
    /// </summary>
    void StartPeriodicRevalidation(TimeSpan interval);

    string GetHardwareId();

    Task<string> GetHardwareIdAsync();

    Task<LicenseValidationResult> ValidateAsync(CancellationToken ct = default);
}
