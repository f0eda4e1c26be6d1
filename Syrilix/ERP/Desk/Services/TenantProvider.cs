/*
 * Resolves the tenant Guid for the desktop app. It tries saved Preferences first, then a
 * tenant.cfg file under local application data, then the License:TenantId configuration value. The
 * first hit is cached until the tenant setup service signals a change.
 */
using Microsoft.Extensions.Configuration;
using Syrilix.Shared.Security;
using Syrilix.ERP.Client.Services;
using Microsoft.Maui.Storage;
using System.IO;

namespace Syrilix.ERP.Desk.Services
{
    /// <summary>
    /// Implementación de IClientTenantProvider para Desk / Tiendas (App .NET MAUI runtime).
    /// Resuelve el Guid del Tenant asignado localmente analizando Preferences, el archivo tenant.cfg o la Configuración.
    /// </summary>
    public class TenantProvider : IClientTenantProvider
    {
        private readonly IConfiguration _configuration;
        private Guid? _cachedTenantId;

        public TenantProvider(IConfiguration configuration)
        {
            _configuration = configuration;
            // Subscribes to a static event, so the next GetTenantId after a tenant change runs the
            // full lookup again.
            TenantSetupService.OnTenantChanged += ClearCache;
        }

        private void ClearCache()
        {
            _cachedTenantId = null;
        }

        public Guid GetTenantId()
        {
            if (_cachedTenantId.HasValue)
            {
                return _cachedTenantId.Value;
            }

            // 1. Validar Preferences
            try
            {
                string tenantStr = Microsoft.Maui.Storage.Preferences.Default.Get<string>("TenantId", string.Empty);
                // Blank or unparsable values and Guid.Empty move on to the file check; storage
                // errors are swallowed the same way.
                if (Guid.TryParse(tenantStr, out var persistedTenant) && persistedTenant != Guid.Empty)
                {
                    _cachedTenantId = persistedTenant;
                    return persistedTenant;
                }
            }
            catch { }

            // 2. Validar archivo estático cfg en ApplicationData (tenant.cfg)
            try
            {
                var appData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // The file must hold only a Guid; surrounding whitespace is trimmed before
                // parsing.
                var cfgFile = Path.Combine(appData, "SyrilixCore", "tenant.cfg");
                if (System.IO.File.Exists(cfgFile))
                {
                    var cfgContent = System.IO.File.ReadAllText(cfgFile).Trim();
                    if (Guid.TryParse(cfgContent, out var cfgTenant) && cfgTenant != Guid.Empty)
                    {
                        try
                        {
                            // Copies the file's value into Preferences so later lookups stop at
                            // the first step; if the write fails, the value is still returned.
                            Microsoft.Maui.Storage.Preferences.Default.Set<string>("TenantId", cfgTenant.ToString());
                        }
                        catch { }
                        _cachedTenantId = cfgTenant;
                        return cfgTenant;
                    }
                }
            }
            catch { }

            // 3. Validar appsettings
            var configStr = _configuration["License:TenantId"];
            // This step accepts any parsable Guid, including Guid.Empty.
            if (Guid.TryParse(configStr, out var configTenant))
            {
                _cachedTenantId = configTenant;
                return configTenant;
            }

            // A miss is cached too, so Guid.Empty keeps being returned without a new lookup until
            // the cache is cleared.
            _cachedTenantId = Guid.Empty;
            return Guid.Empty;
        }

        public string? GetTenantCodeOrNull()
        {
            // Read from configuration on every call and never cached; a blank code becomes null.
            var code = _configuration["License:TenantCode"];
            return string.IsNullOrWhiteSpace(code) ? null : code;
        }
    }
}
