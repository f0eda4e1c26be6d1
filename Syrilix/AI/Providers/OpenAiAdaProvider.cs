/*
 * Supplies OpenAI-specific values to the shared OpenAI-compatible base class through overrides:
 * provider code, default base URL and model, display name, and the requirement for an API key.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace Syrilix.AI.Providers;

/// <summary>
/// Proveedor para la API oficial de OpenAI (ChatGPT).
/// </summary>
public sealed class OpenAiAdaProvider : OpenAiCompatibleAdaProviderBase
{
    public OpenAiAdaProvider(IHttpClientFactory httpClientFactory, ILogger<OpenAiAdaProvider> logger)
        : base(httpClientFactory, logger)
    {
    }

    public override string ProviderCode => "OPENAI";

    protected override string DefaultBaseUrl => "https://api.openai.com/v1";

    protected override string DefaultModel => "gpt-4o-mini";

    protected override string ProviderDisplayName => "OpenAI API";

    protected override bool RequiresApiKey => true;
}
