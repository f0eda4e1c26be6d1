/*
 * Prints a console banner with the service name, a version without build metadata and a lowercased
 * environment name, and adds a logging extension that raises the minimum level for several ASP.NET
 * Core categories. Print first clears the port variables when ASPNETCORE_URLS is set, then
 * resolves the version and environment through the two private helpers before writing five lines.
 */
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace Syrilix.Shared.Hosting;

/// <summary>
/// Banner de arranque en consola y filtros de logging para ejecución en contenedor.
/// </summary>
public static class ServiceStartupBanner
{
    private const string Separator = "====================================================";

    public static void Print(string serviceName, Assembly? entryAssembly = null, string? environmentName = null, bool isApi = true)
    {
        // Con ASPNETCORE_URLS definido se limpian HTTP_PORTS/HTTPS_PORTS para que no compitan con él.
        if (!string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable("ASPNETCORE_URLS")))
        {
            Environment.SetEnvironmentVariable("HTTP_PORTS", null);
            Environment.SetEnvironmentVariable("HTTPS_PORTS", null);
        }

        // The assembly comes from the argument, then the entry assembly, then the calling
        // assembly; isApi only changes the label on the version line.
        var version = ResolveVersion(entryAssembly ?? Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly());
        var environment = ResolveEnvironment(environmentName);
        var kind = isApi ? "version de la API" : "version de la App";

        Console.WriteLine(Separator);
        Console.WriteLine("Starting " + serviceName);
        Console.WriteLine(Separator);
        Console.WriteLine($"v{version} ({kind})");
        Console.WriteLine(environment + " (entorno)");
    }

    public static ILoggingBuilder SuppressContainerWarnings(this ILoggingBuilder logging)
    {
        // These categories log only at Error and above; the antiforgery one logs only at Critical.
        // The same builder is returned so calls can be chained.
        logging.AddFilter("Microsoft.AspNetCore.DataProtection.Repositories.FileSystemXmlRepository", LogLevel.Error);
        logging.AddFilter("Microsoft.AspNetCore.DataProtection.KeyManagement.XmlKeyManager", LogLevel.Error);
        logging.AddFilter("Microsoft.AspNetCore.Hosting.Diagnostics", LogLevel.Error);
        logging.AddFilter("Microsoft.AspNetCore.HttpsPolicy.HttpsRedirectionMiddleware", LogLevel.Error);
        logging.AddFilter("Microsoft.AspNetCore.StaticFiles.StaticFileMiddleware", LogLevel.Error);
        logging.AddFilter("Microsoft.AspNetCore.Antiforgery.DefaultAntiforgery", LogLevel.Critical);
        return logging;
    }

    private static string ResolveVersion(Assembly assembly)
    {
        var informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        if (!string.IsNullOrWhiteSpace(informational))
        {
            // Se descarta el sufijo de metadatos de build (+commit).
            var plus = informational.IndexOf('+');
            // For "1.2.3+abc" the '+' is at index 5, so "1.2.3" is returned; plus is -1 when there
            // is no '+' and 0 when the string starts with one, and both return the whole string.
            return plus <= 0 ? informational : informational.Substring(0, plus);
        }

        // Without an informational version the four-part assembly version is used, and "1.0.0" is
        // used when that is missing too.
        return assembly.GetName().Version?.ToString() ?? "1.0.0";
    }

    private static string ResolveEnvironment(string? explicitEnvironment)
    {
        // The first non-null source wins, and the result is trimmed and lowercased, so the default
        // prints as "production".
        return (explicitEnvironment
                ?? Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT")
                ?? Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT")
                ?? Environment.GetEnvironmentVariable("ASPNET_ENV")
                ?? "Production")
            .Trim()
            .ToLowerInvariant();
    }
}
