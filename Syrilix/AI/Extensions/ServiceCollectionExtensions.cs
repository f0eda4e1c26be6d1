using Syrilix.AI.Contracts;
using Syrilix.AI.Providers;
using Syrilix.AI.Services;
using Syrilix.Shared.Caching;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Syrilix.AI.Extensions;

/// <summary>
/// Métodos de extensión para registrar los servicios del motor neuronal de ADA.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registra los servicios principales de ADA con un resolutor de ajustes vacío.
    /// </summary>
    public static IServiceCollection AddSyrilixAdaServices(this IServiceCollection services)
    {
        // Provider constructors need the IHttpClientFactory this registers. All registrations
        // below skip services already present, so repeat calls are harmless.
        services.AddHttpClient();
        // Keeps any IDistributedCache registered earlier; the in-memory one is only a fallback.
        services.AddDistributedMemoryCache();
        services.TryAddScoped<ISharedCacheService, SharedTenantCacheService>();

        // Registrar proveedores por defecto disponibles (en modo Scoped para soportar IAdaSettingsResolver)
        services.TryAddEnumerable(new[]
        {
            ServiceDescriptor.Scoped<IAdaProvider, GeminiAdaProvider>(),
            ServiceDescriptor.Scoped<IAdaProvider, OpenAiAdaProvider>(),
            ServiceDescriptor.Scoped<IAdaProvider, AnthropicAdaProvider>(),
            ServiceDescriptor.Scoped<IAdaProvider, GroqAdaProvider>(),
            ServiceDescriptor.Scoped<IAdaProvider, OllamaCustomAdaProvider>(),
            ServiceDescriptor.Scoped<IAdaProvider, HeuristicLocalAdaProvider>()
        });

        services.TryAddScoped<IAdaProviderFactory, AdaProviderFactory>();
        services.TryAddScoped<IAdaService, AdaService>();

        return services;
    }

    /// <summary>
    /// Registra los servicios principales de ADA con un resolutor de ajustes personalizado por módulo.
    /// </summary>
    public static IServiceCollection AddSyrilixAdaServices<TSettingsResolver>(this IServiceCollection services)
        where TSettingsResolver : class, IAdaSettingsResolver
    {
        // TryAdd keeps a resolver the host registered earlier, and TSettingsResolver is ignored in
        // that case.
        services.TryAddScoped<IAdaSettingsResolver, TSettingsResolver>();
        return AddSyrilixAdaServices(services);
    }
}
