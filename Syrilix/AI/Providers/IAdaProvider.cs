/*
 * Defines a pluggable model backend identified by ProviderCode. Each provider offers a single
 * completion, streamed chunks and a connection test, each given its settings explicitly, and a
 * factory returns the provider for a code string.
 */
using Syrilix.AI.Contracts;

namespace Syrilix.AI.Providers;

public interface IAdaProvider
{
    string ProviderCode { get; }
    Task<AdaCompletionResponse> CompleteAsync(AdaSettingsDto settings, AdaCompletionRequest request, CancellationToken ct = default);
    IAsyncEnumerable<AdaStreamChunk> StreamAsync(AdaSettingsDto settings, AdaCompletionRequest request, CancellationToken ct = default);
    Task<TestAdaConnectionResponse> TestConnectionAsync(AdaSettingsDto settings, CancellationToken ct = default);
}

public interface IAdaProviderFactory
{
    IAdaProvider GetProvider(string providerCode);
}
