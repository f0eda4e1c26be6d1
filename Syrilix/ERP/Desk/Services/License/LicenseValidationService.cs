using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.License;
using Syrilix.Shared.Security;
using Syrilix.Shared.Security.License;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Syrilix.ERP.Desk.Services.License;

/// <summary>
/// Implementación de validación de licencias para el cliente escritorio (MAUI/WinUI).
/// Obtiene Hardware ID y valida contra el servidor de licencias.
/// </summary>
public class LicenseValidationService : ILicenseValidationService, IDisposable
{
    private readonly ILicenseClientService _licenseClient;
    private readonly IConfiguration _configuration;
    private readonly IClientTenantProvider _tenantProvider;
    private readonly ILocalPersistenceService _localPersistence;
    private readonly IConnectivityStatusService _connectivityStatus;
    private volatile bool _revalidationStarted;
    private CancellationTokenSource? _revalidationCts;

    /// <summary>Se dispara cuando la revalidación periódica detecta invalidez (licencia revocada o suscripción vencida).</summary>
    public event Action<LicenseValidationResult>? OnLicenseInvalid;

    public LicenseValidationService(
        ILicenseClientService licenseClient,
        IConfiguration configuration,
        IClientTenantProvider tenantProvider,
        ILocalPersistenceService localPersistence,
        IConnectivityStatusService connectivityStatus)
    {
        _licenseClient = licenseClient ?? throw new ArgumentNullException(nameof(licenseClient));
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        _tenantProvider = tenantProvider ?? throw new ArgumentNullException(nameof(tenantProvider));
        _localPersistence = localPersistence ?? throw new ArgumentNullException(nameof(localPersistence));
        _connectivityStatus = connectivityStatus ?? throw new ArgumentNullException(nameof(connectivityStatus));
    }

    /// <summary>
    /// Inicia el worker de fondo que revalida la licencia con el servidor cada <paramref name="interval"/>.
    /// Si detecta licencia inválida, dispara OnLicenseInvalid en el SynchronizationContext del UI.
    /// </summary>
    public void StartPeriodicRevalidation(TimeSpan interval)
    {
        // Only the first call starts a worker. Later calls are ignored even with another interval,
        // and the flag is never reset, so calling this again after Dispose starts nothing.
        if (_revalidationStarted) return;
        _revalidationStarted = true;

        // Captured on the calling thread so the invalid-license event can be posted back to it,
        // because the worker continues off that context after ConfigureAwait(false).
        var syncContext = SynchronizationContext.Current;
        _revalidationCts = new CancellationTokenSource();
        var ct = _revalidationCts.Token;
        // The task is discarded, and errors are absorbed inside the loop, so nothing surfaces from
        // this call.
        _ = RunPeriodicRevalidationAsync(interval, syncContext, ct);
    }

    public void Dispose()
    {
        if (_revalidationCts is not null)
        {
            // Cancelling ends the pending Delay with OperationCanceledException, which exits the
            // loop. Nulling the field makes a second Dispose a no-op.
            _revalidationCts.Cancel();
            _revalidationCts.Dispose();
            _revalidationCts = null;
        }
    }

        private async Task RunPeriodicRevalidationAsync(TimeSpan interval, SynchronizationContext? syncContext, CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                // The delay comes first, so the first check runs one interval after start, not
                // immediately.
                await Task.Delay(interval, ct).ConfigureAwait(false);
                // Only valid results are ever cached. While the server is unreachable and a cache
                // exists, this never reports invalid.
                var result = await ValidateAsync(ct).ConfigureAwait(false);
                if (!result.IsValid)
                {
                    if (syncContext is not null)
                    {
                        // Post is asynchronous, so handlers run later on the captured context, not
                        // inside this loop.
                        syncContext.Post(_ => OnLicenseInvalid?.Invoke(result), null);
                    }
                    else
                    {
                        OnLicenseInvalid?.Invoke(result);
                    }
                    // The worker ends after the first invalid result, so the event fires at most
                    // once per start.
                    break;
                }
            }
            catch (OperationCanceledException) { break; }
            catch
            {
                // Silenciar errores de red/runtime del worker periódico. La siguiente iteración reintenta.
            }
        }
    }

    /// <summary>Obtiene identificador único del dispositivo (hash de nombre de equipo, usuario y MachineGuid).</summary>
    public string GetHardwareId()
    {
        // If the registry read fails this stays empty, and the ID then depends only on machine and
        // user name.
        var machineGuid = string.Empty;
        try
        {
            // The 64-bit view is requested explicitly so a 32-bit process reads the same value as
            // a 64-bit one.
            using var registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            using var cryptographyKey = registryKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
            machineGuid = cryptographyKey?.GetValue("MachineGuid")?.ToString() ?? string.Empty;
        }
        catch
        {
            // Fallback: si no se puede acceder al registro, usar MachineName
        }

        // The user name is part of the input, so the same machine gives a different ID per Windows
        // user. For example, "PC01|user1|" plus the GUID is hashed as one string.
        var rawHardwareString = Environment.MachineName + "|" + Environment.UserName + "|" + machineGuid;
        return CryptoHelper.ComputeSha256(rawHardwareString);
    }

    public Task<string> GetHardwareIdAsync() => Task.FromResult(GetHardwareId());

    public async Task<LicenseValidationResult> ValidateAsync(CancellationToken ct = default)
    {
        // The ID is computed once and reused both for display and for the server request.
        var result = new LicenseValidationResult
        {
            HardwareIdForDisplay = GetHardwareId()
        };

        var tenantId = _tenantProvider.GetTenantId();
        // This is rejected before any cache read or server call.
        if (tenantId == Guid.Empty)
        {
            result.IsValid = false;
            result.ErrorMessage = "El identificador de inquilino (Tenant ID) no está configurado.";
            return result;
        }

        // --- Lógica Offline-First ---
        // Si el dispositivo reporta falta de red, usamos primero la licencia en caché.
        if (_connectivityStatus.IsOffline)
        {
            // Being offline skips the server only when a cache exists. With no cache the server is
            // still tried.
            var cachedResult = await _localPersistence.GetItemAsync<LicenseValidationResult>("CachedLicense");
            if (cachedResult is not null) return cachedResult;
        }

        var hardwareId = result.HardwareIdForDisplay;

        try
        {
            var validationResult = await _licenseClient.ValidateDeviceAsync(hardwareId, tenantId, ct).ConfigureAwait(false);

            if (validationResult is not null)
            {
                if (validationResult.IsValid)
                {
                    // Actualizar caché con la última respuesta válida del servidor
                    await _localPersistence.SetItemAsync("CachedLicense", validationResult);
                }
                else
                {
                    // Si llegamos aquí sin excepción, es porque el SERVIDOR respondió (conexión OK), pero rechazó la licencia.
                    // Ejemplo: "Dispositivo no autorizado", "Suscripción expirada", "Hardware ID mismatch".
                    // En este caso confiamos en el servidor y NO usamos caché.

                    // EXCEPCIÓN: Si LicenseClientService atrapó un error de comunicación (ej. HttpRequestException) 
                    // y lo convirtió en un objeto LicenseValidationResult genérico, se usa la caché.
                    if (validationResult.ErrorMessage != null && validationResult.ErrorMessage.Contains("Error de comunicación"))
                    {
                        // Detection rests solely on this substring of ErrorMessage. Any other
                        // wording is returned as a server rejection.
                        var cachedOnCommunicationError = await _localPersistence.GetItemAsync<LicenseValidationResult>("CachedLicense");
                        if (cachedOnCommunicationError is not null) return cachedOnCommunicationError; // Entonces sí era error de red
                    }

                    return validationResult; // Pass-through del error de negocio
                }

                return validationResult;
            }

            // Fallback por si el servicio devuelve null inesperadamente
            var cachedOnEmptyResponse = await _localPersistence.GetItemAsync<LicenseValidationResult>("CachedLicense");
            if (cachedOnEmptyResponse is not null) return cachedOnEmptyResponse;
            result.IsValid = false;
            result.ErrorMessage = "No se pudo obtener una respuesta de validación del servidor de licencias.";
            return result;
        }
        catch (Exception) // Capturar HttpRequestException u otras excepciones de red fuertes
        {
            // Bajo una excepción de red real de cliente (SocketException, TaskCanceled/Timeout), es seguro asumir falla de conexión.
            var cachedOnException = await _localPersistence.GetItemAsync<LicenseValidationResult>("CachedLicense");
            if (cachedOnException is not null)
            {
                return cachedOnException;
            }
            // With no cache the original exception reaches the caller. The periodic worker
            // swallows it and retries next interval.
            throw;
        }
    }

    private static readonly JsonSerializerOptions JsonOptions = new() { PropertyNameCaseInsensitive = true };
}
