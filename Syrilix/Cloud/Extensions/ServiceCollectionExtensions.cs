using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Syrilix.Cloud.Client;
using Syrilix.Cloud.Contracts;

namespace Syrilix.Cloud.Extensions;

/// <summary>
/// Encapsula la resolución y registro de los clientes de acceso remoto al Sistema de Archivos y Configuración Cloud de los Tenants de Syrilix.
/// </summary>
public static class CloudClientServiceCollectionExtensions
{
    /// <summary>
    /// Registra los servicios de acceso programático hacia la Nube del Tenant (Configuración y Blob Storage) de Syrilix
    /// configurando el consumo asíncrono y seguro de <c>HttpClient</c> DI de forma escalable.
    /// </summary>
    /// <param name="services">Colección de dependencias de ASP.NET Blazor / MAUI.</param>
    public static IServiceCollection AddSyrilixCloudClient(
        this IServiceCollection services)
    {
        // TryAdd keeps the first registration. Calling this after the named-client overload, or
        // twice, changes nothing. The constructors need an HttpClient resolvable from the
        // container.
        services.TryAddScoped<ITenantCloudClientService, TenantCloudClientService>();
        services.TryAddScoped<ICloudStorageClientService, CloudStorageClientService>();
        return services;
    }

    /// <summary>
    /// Registra los servicios de acceso programático hacia la Nube del Tenant de Syrilix
    /// utilizando un nombre HttpClient específico e indicado por el desarrollador del parent server/resource.
    /// </summary>
    /// <param name="services">Colección de dependencias de ASP.NET Blazor / MAUI.</param>
    /// <param name="httpClientName">Nombre del HttpClient expuesto vía IHttpClientFactory.</param>
    public static IServiceCollection AddSyrilixCloudClient(
        this IServiceCollection services,
        string httpClientName)
    {
        // A null, empty or whitespace name throws here, before anything is registered.
        ArgumentException.ThrowIfNullOrWhiteSpace(httpClientName);

        services.TryAddScoped<ITenantCloudClientService>(sp =>
        {
            var httpClientFactory = sp.GetRequiredService<IHttpClientFactory>();
            // Each scope gets its own client from the factory under the given name. Both services
            // use the same named configuration, including its BaseAddress.
            var client = httpClientFactory.CreateClient(httpClientName);
            return new TenantCloudClientService(client);
        });

        services.TryAddScoped<ICloudStorageClientService>(sp =>
        {
            var httpClientFactory = sp.GetRequiredService<IHttpClientFactory>();
            var client = httpClientFactory.CreateClient(httpClientName);
            return new CloudStorageClientService(client);
        });

        return services;
    }
}
