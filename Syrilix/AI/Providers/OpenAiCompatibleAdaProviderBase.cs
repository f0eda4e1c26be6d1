/*
 * Shared implementation for providers that speak the Chat Completions protocol; a subclass
 * supplies only the code, default URL, default model, display name and whether a key is required.
 * CompleteAsync and StreamAsync both resolve the model and build the request through BuildRequest.
 * They differ only in the stream flag and in how the answer is read: one JSON body, versus
 * Server-Sent Events lines turned into chunks by ExtractDeltaText. Failures become responses or
 * chunks carrying GeminiAdaProvider.FormatFriendlyError texts. TestConnectionAsync is a small
 * CompleteAsync probe.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Syrilix.AI.Contexts;
using Syrilix.AI.Contracts;
using Microsoft.Extensions.Logging;

namespace Syrilix.AI.Providers;

/// <summary>
/// Base para proveedores compatibles con OpenAI Chat Completions API (<c>/v1/chat/completions</c>):
/// OpenAI, Groq Cloud y endpoints locales (Ollama, LM Studio, vLLM).
/// 
/// CARACTERÍSTICAS:
/// • HTTP directo, sin SDKs nativos; URL base, modelo y API Key desde <see cref="AdaSettingsDto" />.
/// • Streaming por Server-Sent Events (líneas <c>data:</c> hasta <c>[DONE]</c>).
/// • Modo JSON nativo (<c>response_format: json_object</c>) cuando la solicitud espera JSON.
/// • Timeout explícito de 30s por invocación.
/// </summary>
public abstract class OpenAiCompatibleAdaProviderBase : IAdaProvider
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger _logger;

    protected OpenAiCompatibleAdaProviderBase(IHttpClientFactory httpClientFactory, ILogger logger)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    public abstract string ProviderCode { get; }

    protected abstract string DefaultBaseUrl { get; }

    protected abstract string DefaultModel { get; }

    protected abstract string ProviderDisplayName { get; }

    /// <summary>
    /// When false, a blank key is accepted and BuildRequest sends no Authorization header.
    /// </summary>
    protected abstract bool RequiresApiKey { get; }

    public async Task<AdaCompletionResponse> CompleteAsync(AdaSettingsDto settings, AdaCompletionRequest request, CancellationToken ct = default)
    {
        var sw = Stopwatch.StartNew();

        var apiKey = settings.ApiKey?.Trim() ?? string.Empty;
        // Only providers that require a key stop here with 401; the others go on with an empty
        // key.
        if (RequiresApiKey && string.IsNullOrWhiteSpace(apiKey))
        {
            return MissingApiKeyResponse();
        }

        // Resolved before the try so the catch can still report the model.
        var model = ResolveModel(settings);

        try
        {
            using var client = _httpClientFactory.CreateClient();
            client.Timeout = TimeSpan.FromSeconds(30);

            using var httpRequest = BuildRequest(settings, request, apiKey, model, stream: false);
            using var response = await client.SendAsync(httpRequest, ct);
            var content = await response.Content.ReadAsStringAsync(ct);
            sw.Stop();

            if (!response.IsSuccessStatusCode)
            {
                return new AdaCompletionResponse
                {
                    IsSuccess = false,
                    ProviderUsed = ProviderCode,
                    ModelUsed = model,
                    LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
                    StatusCode = (int)response.StatusCode,
                    ErrorMessage = GeminiAdaProvider.FormatFriendlyError((int)response.StatusCode, content)
                };
            }

            // A success body that is not valid JSON throws here and becomes a 504 response in the
            // catch.
            using var doc = JsonDocument.Parse(content);

            // Chat Completions success response structure: { choices: [ { message: { role: 'assistant', content: '...' } } ] }
            var text = string.Empty;
            // Only choices[0].message.content is read, and only when it is a string; otherwise
            // Text stays empty while IsSuccess is still true.
            if (doc.RootElement.TryGetProperty("choices", out var choices) && choices.ValueKind == JsonValueKind.Array && choices.GetArrayLength() > 0 &&
                choices[0].TryGetProperty("message", out var message) &&
                message.TryGetProperty("content", out var contentEl) && contentEl.ValueKind == JsonValueKind.String)
            {
                text = contentEl.GetString()?.Trim() ?? string.Empty;
            }

            return new AdaCompletionResponse
            {
                IsSuccess = true,
                Text = text,
                ProviderUsed = ProviderCode,
                ModelUsed = model,
                LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
                StatusCode = (int)response.StatusCode
            };
        }
        catch (Exception ex)
        {
            // Every exception, cancellation through ct included, is logged and returned as a 504
            // response instead of being thrown.
            sw.Stop();
            _logger.LogWarning(ex, "Error invocando {Provider} para Ada", ProviderDisplayName);
            return new AdaCompletionResponse
            {
                IsSuccess = false,
                ProviderUsed = ProviderCode,
                ModelUsed = model,
                LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
                StatusCode = 504,
                ErrorMessage = GeminiAdaProvider.FormatFriendlyError(504, ex.Message)
            };
        }
    }

    public async IAsyncEnumerable<AdaStreamChunk> StreamAsync(AdaSettingsDto settings, AdaCompletionRequest request, [EnumeratorCancellation] CancellationToken ct = default)
    {
        var apiKey = settings.ApiKey?.Trim() ?? string.Empty;
        if (RequiresApiKey && string.IsNullOrWhiteSpace(apiKey))
        {
            // The missing-key chunk is already marked complete, so no separate end chunk follows
            // it.
            yield return new AdaStreamChunk { Text = MissingApiKeyResponse().ErrorMessage, IsComplete = true };
            yield break;
        }

        var model = ResolveModel(settings);

        using var client = _httpClientFactory.CreateClient();
        client.Timeout = TimeSpan.FromSeconds(30);
        using var httpRequest = BuildRequest(settings, request, apiKey, model, stream: true);

        // Errors are only recorded inside the try and yielded after it, because C# does not allow
        // yield return inside a try block that has a catch clause.
        HttpResponseMessage? response = null;
        string? errorText = null;
        try
        {
            // ResponseHeadersRead returns once headers arrive, so the body can be read line by
            // line as the provider writes it.
            response = await client.SendAsync(httpRequest, HttpCompletionOption.ResponseHeadersRead, ct);
            if (!response.IsSuccessStatusCode)
            {
                // On a failure status the whole error body is read so the provider's message can
                // be extracted.
                errorText = GeminiAdaProvider.FormatFriendlyError((int)response.StatusCode, await response.Content.ReadAsStringAsync(ct));
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Error abriendo el streaming de {Provider} para Ada", ProviderDisplayName);
            errorText = GeminiAdaProvider.FormatFriendlyError(504, ex.Message);
        }

        // A using over a null response is allowed, which covers the exception path where SendAsync
        // never returned.
        using (response)
        {
            if (errorText != null)
            {
                yield return new AdaStreamChunk { Text = errorText, IsComplete = true };
                yield break;
            }

            // Exceptions while reading the stream are not caught here and surface in the caller's
            // enumeration.
            using var reader = new StreamReader(await response!.Content.ReadAsStreamAsync(ct));
            string? line;
            while ((line = await reader.ReadLineAsync(ct)) != null)
            {
                // Server-Sent Events: cada evento llega como "data: {json}"; el flujo termina con "data: [DONE]".
                if (!line.StartsWith("data:", StringComparison.Ordinal)) continue;

                // Example: "data: {...}" leaves just the JSON text, and both "data:[DONE]" and
                // "data: [DONE]" end the loop after trimming.
                var data = line["data:".Length..].Trim();
                if (data == "[DONE]") break;
                // Empty events are skipped; lines not starting with "data:", such as event names,
                // comments and blank separators, were already skipped above.
                if (data.Length == 0) continue;

                // An event whose delta has no string content, such as a role-only first chunk,
                // gives null and yields nothing.
                var delta = ExtractDeltaText(data);
                if (!string.IsNullOrEmpty(delta))
                {
                    yield return new AdaStreamChunk { Text = delta, IsComplete = false };
                }
            }
        }

        // Sent after [DONE] or when the stream simply ends, so on this path the consumer gets a
        // final IsComplete chunk with empty text.
        yield return new AdaStreamChunk { Text = string.Empty, IsComplete = true };
    }

    public async Task<TestAdaConnectionResponse> TestConnectionAsync(AdaSettingsDto settings, CancellationToken ct = default)
    {
        var sw = Stopwatch.StartNew();
        // The same minimal probe as the Gemini provider: the connection-probe skill, prompt "OK",
        // 16 tokens and EnforceDailyQuota set to false.
        var p = await CompleteAsync(settings, new AdaCompletionRequest
        {
            SkillTag = AdaSkillTag.SentinelConnectionProbe,
            UserPrompt = "OK",
            MaxTokensOverride = 16,
            EnforceDailyQuota = false
        }, ct);
        sw.Stop();

        return new TestAdaConnectionResponse
        {
            IsSuccess = p.IsSuccess,
            LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
            ProviderCode = ProviderCode,
            ModelTested = p.ModelUsed,
            DiagnosticMessage = p.IsSuccess
                ? $"{ProviderDisplayName} ({p.ModelUsed}) verificado exitosamente en {sw.ElapsedMilliseconds} ms."
                : $"{ProviderDisplayName} devolvió HTTP {p.StatusCode}: {p.ErrorMessage}"
        };
    }

    /// <summary>
    /// Shared by CompleteAsync and StreamAsync; it carries no model or latency.
    /// </summary>
    private AdaCompletionResponse MissingApiKeyResponse() => new()
    {
        IsSuccess = false,
        ProviderUsed = ProviderCode,
        StatusCode = 401,
        ErrorMessage = $"🔑 **Error de API Key**: Debe ingresar una API Key válida para {ProviderDisplayName}."
    };

    private string ResolveModel(AdaSettingsDto settings)
    {
        // A blank model, or one starting with "gemini" in any case, falls back to the subclass
        // default, so a Gemini model name left in the settings is not sent to this provider; any
        // other name is trimmed.
        return string.IsNullOrWhiteSpace(settings.ModelName) || settings.ModelName.StartsWith("gemini", StringComparison.OrdinalIgnoreCase)
            ? DefaultModel
            : settings.ModelName.Trim();
    }

    private string ResolveEndpoint(AdaSettingsDto settings)
    {
        // Likewise, a blank base URL or one containing googleapis.com is replaced by the
        // subclass's DefaultBaseUrl.
        var baseUrl = string.IsNullOrWhiteSpace(settings.BaseUrl) || settings.BaseUrl.Contains("googleapis.com", StringComparison.OrdinalIgnoreCase)
            ? DefaultBaseUrl
            : settings.BaseUrl.TrimEnd('/');

        // A base that already ends in /chat/completions is used unchanged.
        if (baseUrl.EndsWith("/chat/completions", StringComparison.OrdinalIgnoreCase)) return baseUrl;

        // Una URL base sin ruta (p. ej. "http://localhost:11434" de Ollama) usa la ruta compatible "/v1".
        if (Uri.TryCreate(baseUrl, UriKind.Absolute, out var uri) && uri.AbsolutePath == "/") baseUrl += "/v1";

        // A base that already has a path gets only /chat/completions appended; for example, a base
        // ending in /openai/v1 becomes /openai/v1/chat/completions. A relative or unparseable base
        // skips the /v1 step.
        return $"{baseUrl}/chat/completions";
    }

    private HttpRequestMessage BuildRequest(AdaSettingsDto settings, AdaCompletionRequest request, string apiKey, string model, bool stream)
    {
        var preset = AdaContextRegistry.GetPresetForSkill(request.SkillTag);
        var systemPrompt = request.SystemInstructionOverride ?? preset.SystemInstruction;
        // Precedence is request override, then settings.MaxTokens when above zero, then the
        // preset's recommendation.
        var maxTokens = request.MaxTokensOverride ?? (settings.MaxTokens > 0 ? settings.MaxTokens : preset.RecommendedMaxTokens);
        var temperature = request.TemperatureOverride ?? preset.RecommendedTemperature;

        // A plain prompt goes as a string. With an image, content becomes a parts array: the text
        // first, then a data URL built from the MIME type and base64 data.
        var userContent = string.IsNullOrWhiteSpace(request.Base64Image)
            ? (object)request.UserPrompt
            : new object[]
            {
                new { type = "text", text = request.UserPrompt },
                new { type = "image_url", image_url = new { url = $"data:{request.ImageMimeType};base64,{request.Base64Image}" } }
            };

        // A dictionary lets response_format be added below only when JSON is expected.
        var payload = new Dictionary<string, object>
        {
            ["model"] = model,
            ["messages"] = new object[]
            {
                new { role = "system", content = systemPrompt },
                new { role = "user", content = userContent }
            },
            ["temperature"] = temperature,
            ["max_tokens"] = maxTokens,
            ["stream"] = stream
        };
        if (request.ExpectJsonResponse)
        {
            payload["response_format"] = new { type = "json_object" };
        }

        var httpRequest = new HttpRequestMessage(HttpMethod.Post, ResolveEndpoint(settings));
        httpRequest.Content = new StringContent(JsonSerializer.Serialize(payload), Encoding.UTF8, "application/json");
        // The header is added only when a key is present, so providers that do not require one may
        // send none.
        if (!string.IsNullOrWhiteSpace(apiKey))
        {
            httpRequest.Headers.TryAddWithoutValidation("Authorization", $"Bearer {apiKey}");
        }

        return httpRequest;
    }

    /// <summary>
    /// Returns the text of choices[0].delta.content, or null when it is absent, not a string, or
    /// the event is not JSON.
    /// </summary>
    private static string? ExtractDeltaText(string data)
    {
        try
        {
            using var doc = JsonDocument.Parse(data);
            if (doc.RootElement.TryGetProperty("choices", out var choices) && choices.ValueKind == JsonValueKind.Array && choices.GetArrayLength() > 0 &&
                choices[0].TryGetProperty("delta", out var delta) &&
                delta.TryGetProperty("content", out var content) && content.ValueKind == JsonValueKind.String)
            {
                return content.GetString();
            }
        }
        catch (JsonException)
        {
            // Evento no JSON (keep-alive o comentario del proveedor): se ignora.
        }

        return null;
    }
}
