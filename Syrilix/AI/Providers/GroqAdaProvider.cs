using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace Syrilix.AI.Providers;

/// <summary>
/// Proveedor para la API de Groq Cloud (Inferencia de baja latencia ultrarrápida).
/// </summary>
public sealed class GroqAdaProvider : OpenAiCompatibleAdaProviderBase
{
    public GroqAdaProvider(IHttpClientFactory httpClientFactory, ILogger<GroqAdaProvider> logger)
        : base(httpClientFactory, logger)
    {
    }

    public override string ProviderCode => "GROQ";

    /// <summary>
    /// Groq serves its OpenAI-compatible API under the /openai/v1 prefix, so that path belongs in
    /// the base URL.
    /// </summary>
    protected override string DefaultBaseUrl => "https://api.groq.com/openai/v1";

    protected override string DefaultModel => "llama-3.3-70b-versatile";

    protected override string ProviderDisplayName => "Groq Cloud Vision";

    protected override bool RequiresApiKey => true;
}
