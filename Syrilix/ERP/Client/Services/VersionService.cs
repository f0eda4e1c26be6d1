/*
 * Reports the client's version facts: the environment name from configuration, the build version
 * of the running client read from assembly attributes, and the API version fetched from the
 * "system/version" endpoint. The constructor builds one HttpClient from the "SyrilixAPI" named
 * factory client and clears its default Authorization header, and GetApiVersionAsync reuses that
 * instance. Failures reach callers only as InvalidOperationException or HttpRequestException.
 */
using Syrilix.Shared.Models;
using Microsoft.Extensions.Logging;
using System.Net.Http.Json;
using System.Reflection;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Implementación del servicio de versión.
/// </summary>
public class VersionService : IVersionService
{
    /// <summary>
    /// Created once in the constructor and shared by every GetApiVersionAsync call, so the header
    /// change made there applies to all of them.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly Microsoft.Extensions.Logging.ILogger<VersionService> _logger;
    private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;

    public VersionService(IHttpClientFactory httpClientFactory, Microsoft.Extensions.Logging.ILogger<VersionService> logger,
        Microsoft.Extensions.Configuration.IConfiguration configuration)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
        _configuration = configuration;
        // Crear un HttpClient sin autenticación para endpoints públicos
        _httpClient = _httpClientFactory.CreateClient("SyrilixAPI");
        // Requests sent through this instance carry no default Authorization header, whatever the
        // named client was set up with.
        _httpClient.DefaultRequestHeaders.Authorization = null;
    }

    /// <summary>
    /// Obtiene el nombre del entorno desde la configuración.
    /// </summary>
    public string GetEnvironmentName()
    {
        // Only a missing key falls back to "Unknown"; a key that is present but empty is returned
        // as an empty string.
        return _configuration["EnvironmentName"] ?? "Unknown";
    }

    // Clase para deserializar la respuesta de ERP API version
    private sealed class VersionResponse
    {
        /// <summary>
        /// Defaults to empty so a response without this property still deserializes, and the blank
        /// check in GetApiVersionAsync then rejects it.
        /// </summary>
        public string ApiVersion { get; set; } = string.Empty;
    }

    /// <summary>
    /// Obtiene la versión compilada del cliente Blazor Hybrid MAUI de ERP.
    /// </summary>
    public string GetBlazorVersion()
    {
        try
        {
            // GetEntryAssembly can return null, for example when called from unmanaged code, so
            // the assembly holding this class is used instead.
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            // Sources are tried in order: informational version, then file version, then the
            // assembly name's version.
            var infoVersion = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            if (!string.IsNullOrEmpty(infoVersion))
            {
                var plusIndex = infoVersion.IndexOf('+');
                // Drops build metadata after '+': "1.4.2+build.7" becomes "1.4.2". A value without
                // '+' is returned unchanged.
                return plusIndex >= 0 ? infoVersion[..plusIndex] : infoVersion;
            }

            var fileVersion = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
            if (!string.IsNullOrEmpty(fileVersion))
            {
                return fileVersion;
            }

            var assemblyVersion = assembly.GetName().Version;
            if (assemblyVersion is not null)
            {
                return $"{assemblyVersion.Major}.{assemblyVersion.Minor}.{assemblyVersion.Build}.{assemblyVersion.Revision}";
            }

            throw new InvalidOperationException("No se pudo determinar la versión compilada del cliente de escritorio de Syrilix ERP.");
        }
        catch (Exception ex) when (ex is not InvalidOperationException)
        {
            // The filter lets the method's own InvalidOperationException pass unchanged; any other
            // exception is wrapped, so callers only need to catch InvalidOperationException.
            throw new InvalidOperationException("Error al determinar la versión de ERP: " + ex.Message, ex);
        }
    }

    public async Task<string> GetApiVersionAsync()
    {
        try
        {
            // A relative URI, resolved against the named client's BaseAddress at send time, so the
            // log line below shows only the relative path.
            var request = new HttpRequestMessage(HttpMethod.Get, "system/version");
            _logger.LogInformation("Solicitando version de API desde: {RequestUri}", request.RequestUri);

            var response = await _httpClient.SendAsync(request);

            _logger.LogInformation("Respuesta HTTP recibida - StatusCode: {StatusCode}, ReasonPhrase: {ReasonPhrase}", (int)response.StatusCode, response.ReasonPhrase);

            if (!response.IsSuccessStatusCode)
            {
                // The catch filter lets HttpRequestException through, so this status-based error
                // reaches the caller unwrapped and unlogged.
                throw new HttpRequestException($"Fallo al consultar versión de ERP API (HTTP {(int)response.StatusCode}).");
            }

            // The body is read twice, once as text for the log and again for deserialization. This
            // works because SendAsync buffers the content by default.
            var responseContent = await response.Content.ReadAsStringAsync();
            _logger.LogInformation("Contenido de la respuesta: {ResponseContent}", responseContent);

            // La respuesta también es un ServiceResponse<VersionResponse>
            var serviceResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<VersionResponse>>();

            if (serviceResponse is not null)
            {
                _logger.LogInformation("ServiceResponse deserializado - Success: {Success}, Error: {Error}, Data: {Data}",
                    serviceResponse.Status,
                    serviceResponse.Error?.ErrorMessage ?? "null",
                    serviceResponse.Data is not null ? System.Text.Json.JsonSerializer.Serialize(serviceResponse.Data) : "null");

                if (serviceResponse.Data is not null)
                {
                    _logger.LogInformation("ApiVersion obtenida: {ApiVersion}", serviceResponse.Data.ApiVersion);
                }
                else
                {
                    _logger.LogWarning("El Data del ServiceResponse es null");
                }
            }
            else
            {
                _logger.LogWarning("No se pudo deserializar el ServiceResponse. Contenido: {ResponseContent}", responseContent);
            }

            // Null Data, a null ApiVersion and a blank one such as "  " all fall through to the
            // exception below.
            if (serviceResponse?.Data?.ApiVersion is not null && !string.IsNullOrWhiteSpace(serviceResponse.Data.ApiVersion))
            {
                return serviceResponse.Data.ApiVersion;
            }

            throw new InvalidOperationException("La respuesta de ERP API no contiene una versión válida.");
        }
        catch (Exception ex) when (ex is not HttpRequestException and not InvalidOperationException)
        {
            // Any other failure, such as a JSON parse error or a timeout cancellation, is logged
            // here and rethrown as HttpRequestException.
            _logger.LogError(ex, "Excepción al obtener versión de ERP API: {Message}", ex.Message);
            throw new HttpRequestException($"Error de red al consultar ERP API: {ex.Message}", ex);
        }
    }
}
