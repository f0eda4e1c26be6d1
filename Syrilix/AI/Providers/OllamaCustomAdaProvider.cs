using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace Syrilix.AI.Providers;

/// <summary>
/// Proveedor para endpoints personalizados de modelos de lenguaje locales o autoalojados
/// compatibles con el protocolo OpenAI (como Ollama local, LM Studio o vLLM).
/// </summary>
public sealed class OllamaCustomAdaProvider : OpenAiCompatibleAdaProviderBase
{
    public OllamaCustomAdaProvider(IHttpClientFactory httpClientFactory, ILogger<OllamaCustomAdaProvider> logger)
        : base(httpClientFactory, logger)
    {
    }

    public override string ProviderCode => "OLLAMA_CUSTOM";

    /// <summary>
    /// 11434 is Ollama's default local port. LM Studio or vLLM servers need their own URL
    /// configured.
    /// </summary>
    protected override string DefaultBaseUrl => "http://localhost:11434";

    protected override string DefaultModel => "llama3.2";

    protected override string ProviderDisplayName => "Endpoint IA Personalizado (Ollama/vLLM)";

    /// <summary>
    /// No API key is demanded, since local servers usually run without authentication.
    /// </summary>
    protected override bool RequiresApiKey => false;
}
