/*
 * Builds a case-insensitive lookup of the injected providers keyed by provider code. It resolves a
 * normalized code to its provider, and falls back to the "HEURISTIC_LOCAL" provider when the code
 * is unknown.
 */
using Syrilix.AI.Contracts;

namespace Syrilix.AI.Providers;

public sealed class AdaProviderFactory : IAdaProviderFactory
{
    private readonly Dictionary<string, IAdaProvider> _providers;

    public AdaProviderFactory(IEnumerable<IAdaProvider> providers)
    {
        // ToDictionary throws if two providers share a code that differs only by letter case.
        _providers = providers.ToDictionary(p => p.ProviderCode, p => p, StringComparer.OrdinalIgnoreCase);
    }

    public IAdaProvider GetProvider(string providerCode)
    {
        var normalized = AdaProviderCode.Normalize(providerCode);
        if (_providers.TryGetValue(normalized, out var provider))
            return provider;

        if (_providers.TryGetValue("HEURISTIC_LOCAL", out var fallback))
            return fallback;

        // Reached only when neither the requested provider nor the heuristic fallback is
        // registered.
        throw new InvalidOperationException($"No se encontró ningún proveedor registrado en Ada para el código '{normalized}'.");
    }
}
