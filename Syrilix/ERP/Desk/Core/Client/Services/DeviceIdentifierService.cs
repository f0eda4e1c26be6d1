using Syrilix.Shared.Security;

namespace Syrilix.ERP.Desk.Core.Client.Services;

/// <summary>
/// Identificador del dispositivo (el mismo hash que valida la licencia) que se envía en el encabezado X-Device-Id.
/// </summary>
public static class DeviceIdentifierService
{
    /// <summary>Indica si el identificador del dispositivo puede calcularse en esta plataforma.</summary>
    public static bool IsAvailable() => true;

    /// <summary>Hash de nombre de equipo, usuario y MachineGuid (este último solo en Windows).</summary>
    public static Task<string> GetHardwareIdAsync()
    {
        var machineGuid = string.Empty;
#if WINDOWS
        try
        {
            using var registryKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
            using var cryptographyKey = registryKey.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
            machineGuid = cryptographyKey?.GetValue("MachineGuid")?.ToString() ?? string.Empty;
        }
        catch
        {
        }
#endif
        return Task.FromResult(CryptoHelper.ComputeSha256(Environment.MachineName + "|" + Environment.UserName + "|" + machineGuid));
    }
}
