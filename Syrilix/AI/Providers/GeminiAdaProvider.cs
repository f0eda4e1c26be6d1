/*
 * Sends one Gemini generateContent call per completion. CompleteAsync checks the API key and picks
 * the base URL and model from the settings. It takes the system prompt, token limit and
 * temperature from the skill preset unless the request overrides them, posts the JSON payload, and
 * joins the text parts of the first candidate. A missing key, an HTTP error or any exception comes
 * back as an AdaCompletionResponse rather than being thrown. StreamAsync and TestConnectionAsync
 * both run through CompleteAsync. FormatFriendlyError is public so the OpenAI-compatible providers
 * reuse the same Spanish error texts.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Syrilix.AI.Contexts;
using Syrilix.AI.Contracts;
using Microsoft.Extensions.Logging;

namespace Syrilix.AI.Providers;

/// <summary>
/// Adaptador Google Gemini generateContent REST API (<c>/v1beta/models/{model}:generateContent</c>).
/// 
/// CARACTERÍSTICAS:
/// • Consume la API REST de Gemini vía HTTP directo, sin SDKs nativos.
/// • La instrucción de sistema viaja en <c>systemInstruction</c>; el modo JSON nativo se pide con <c>responseMimeType</c>.
/// • Timeout explícito de 30s por invocación.
/// </summary>
public sealed class GeminiAdaProvider : IAdaProvider
{
    private const string DefaultBaseUrl = "https://generativelanguage.googleapis.com/v1beta";

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger<GeminiAdaProvider> _logger;

    public GeminiAdaProvider(IHttpClientFactory httpClientFactory, ILogger<GeminiAdaProvider> logger)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    public string ProviderCode => "GEMINI";

    public async Task<AdaCompletionResponse> CompleteAsync(AdaSettingsDto settings, AdaCompletionRequest request, CancellationToken ct = default)
    {
        var sw = Stopwatch.StartNew();

        // A key that is null or only spaces returns 401 before any HTTP call, with no model or
        // latency filled in.
        var apiKey = settings.ApiKey?.Trim() ?? string.Empty;
        if (string.IsNullOrWhiteSpace(apiKey))
        {
            return new AdaCompletionResponse
            {
                IsSuccess = false,
                ProviderUsed = ProviderCode,
                StatusCode = 401,
                ErrorMessage = "🔑 **Error de API Key**: Debe ingresar una API Key válida para Google Gemini."
            };
        }

        // A blank BaseUrl falls back to DefaultBaseUrl; otherwise trailing slashes are trimmed so
        // the model path joins with a single slash.
        var baseUrl = string.IsNullOrWhiteSpace(settings.BaseUrl) ? DefaultBaseUrl : settings.BaseUrl.TrimEnd('/');
        // Resolved before the try so the error response built in the catch can still report
        // ModelUsed.
        var model = AdaProviderCode.NormalizeGeminiModelName(settings.ModelName);

        var preset = AdaContextRegistry.GetPresetForSkill(request.SkillTag);
        var systemPrompt = request.SystemInstructionOverride ?? preset.SystemInstruction;
        // Token limit precedence is request override, then settings.MaxTokens when above zero,
        // then the preset; with no override and MaxTokens 0 the preset's RecommendedMaxTokens is
        // sent.
        var maxTokens = request.MaxTokensOverride ?? (settings.MaxTokens > 0 ? settings.MaxTokens : preset.RecommendedMaxTokens);
        var temperature = request.TemperatureOverride ?? preset.RecommendedTemperature;

        // With an image the parts hold the inline image first and the prompt text second; without
        // one there is a single text part.
        var userParts = string.IsNullOrWhiteSpace(request.Base64Image)
            ? new object[] { new { text = request.UserPrompt } }
            : new object[]
            {
                new { inline_data = new { mime_type = request.ImageMimeType, data = request.Base64Image } },
                new { text = request.UserPrompt }
            };

        // The system prompt travels in systemInstruction, outside contents, so contents carries
        // only the one user turn.
        var requestPayload = new
        {
            systemInstruction = new { parts = new[] { new { text = systemPrompt } } },
            contents = new[]
            {
                new { role = "user", parts = userParts }
            },
            generationConfig = new
            {
                temperature = temperature,
                maxOutputTokens = maxTokens,
                responseMimeType = request.ExpectJsonResponse ? "application/json" : "text/plain"
            }
        };

        try
        {
            using var client = _httpClientFactory.CreateClient();
            // When the 30-second limit expires the exception lands in the catch and is reported as
            // 504.
            client.Timeout = TimeSpan.FromSeconds(30);

            using var httpRequest = new HttpRequestMessage(HttpMethod.Post, $"{baseUrl}/models/{model}:generateContent");
            httpRequest.Content = new StringContent(JsonSerializer.Serialize(requestPayload), Encoding.UTF8, "application/json");
            // The key goes in the x-goog-api-key header, not in the URL.
            httpRequest.Headers.TryAddWithoutValidation("x-goog-api-key", apiKey);

            using var response = await client.SendAsync(httpRequest, ct);
            var content = await response.Content.ReadAsStringAsync(ct);
            sw.Stop();

            // A failed call keeps the provider's body so FormatFriendlyError can append the
            // provider's own error message.
            if (!response.IsSuccessStatusCode)
            {
                return new AdaCompletionResponse
                {
                    IsSuccess = false,
                    ProviderUsed = ProviderCode,
                    ModelUsed = model,
                    LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
                    StatusCode = (int)response.StatusCode,
                    ErrorMessage = FormatFriendlyError((int)response.StatusCode, content)
                };
            }

            // A success body that is not valid JSON throws here and ends as a 504 response from
            // the catch.
            using var doc = JsonDocument.Parse(content);

            // Gemini success response structure: { candidates: [ { content: { parts: [ { text: '...' } ], role: 'model' } } ] }
            var text = new StringBuilder();
            // Only the first candidate is read; a missing or empty candidates array, or absent
            // parts, still yields a successful response with empty Text.
            if (doc.RootElement.TryGetProperty("candidates", out var candidates) && candidates.ValueKind == JsonValueKind.Array && candidates.GetArrayLength() > 0 &&
                candidates[0].TryGetProperty("content", out var candidateContent) &&
                candidateContent.TryGetProperty("parts", out var parts) && parts.ValueKind == JsonValueKind.Array)
            {
                foreach (var part in parts.EnumerateArray())
                {
                    // Parts without a text property, such as inline data, are skipped, and text
                    // parts are concatenated in order.
                    if (part.TryGetProperty("text", out var textEl))
                    {
                        text.Append(textEl.GetString());
                    }
                }
            }

            // LatencyMs is floored at 1, so a call timed at 0 ms reports 1.
            return new AdaCompletionResponse
            {
                IsSuccess = true,
                Text = text.ToString().Trim(),
                ProviderUsed = ProviderCode,
                ModelUsed = model,
                LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
                StatusCode = (int)response.StatusCode
            };
        }
        catch (Exception ex)
        {
            // Any exception, including cancellation through ct, a timeout or a JSON parse error,
            // is logged as a warning and returned as status 504, with the exception message as the
            // detail.
            sw.Stop();
            _logger.LogWarning(ex, "Error invocando Google Gemini para Ada");
            return new AdaCompletionResponse
            {
                IsSuccess = false,
                ProviderUsed = ProviderCode,
                ModelUsed = model,
                LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
                StatusCode = 504,
                ErrorMessage = FormatFriendlyError(504, ex.Message)
            };
        }
    }

    public async IAsyncEnumerable<AdaStreamChunk> StreamAsync(AdaSettingsDto settings, AdaCompletionRequest request, [EnumeratorCancellation] CancellationToken ct = default)
    {
        // Waits for the full completion and yields it as one chunk carrying either the text or the
        // error message.
        var result = await CompleteAsync(settings, request, ct);
        var chunk = new AdaStreamChunk
        {
            Text = result.IsSuccess ? result.Text : result.ErrorMessage,
            IsComplete = false
        };
        yield return chunk;
    }

    public async Task<TestAdaConnectionResponse> TestConnectionAsync(AdaSettingsDto settings, CancellationToken ct = default)
    {
        var sw = Stopwatch.StartNew();
        // A minimal probe: the SentinelConnectionProbe skill, the prompt "OK" and at most 16
        // output tokens, with EnforceDailyQuota set to false.
        var p = await CompleteAsync(settings, new AdaCompletionRequest
        {
            SkillTag = AdaSkillTag.SentinelConnectionProbe,
            UserPrompt = "OK",
            MaxTokensOverride = 16,
            EnforceDailyQuota = false
        }, ct);
        // Latency is measured around the whole CompleteAsync call, so it is reported even for the
        // early missing-key return, which carries no LatencyMs of its own.
        sw.Stop();

        return new TestAdaConnectionResponse
        {
            IsSuccess = p.IsSuccess,
            LatencyMs = Math.Max(1, (int)sw.ElapsedMilliseconds),
            ProviderCode = ProviderCode,
            ModelTested = p.ModelUsed,
            DiagnosticMessage = p.IsSuccess
                ? $"Google Gemini ({p.ModelUsed}) verificado exitosamente en {sw.ElapsedMilliseconds} ms."
                : $"Gemini API devolvió HTTP {p.StatusCode}: {p.ErrorMessage}"
        };
    }

    /// <summary>
    /// Traduce un error HTTP de un proveedor de IA (Gemini, OpenAI, Anthropic, Groq, Ollama) a un mensaje claro en español,
    /// con el detalle que informa el proveedor (<c>{ "error": { "message": "..." } }</c>) o el texto crudo recortado.
    /// </summary>
    public static string FormatFriendlyError(int statusCode, string? rawContent)
    {
        // Arms are tried in order, so 504 gets the no-response text before the >= 500 arm can
        // match it. For example, 503 maps to the unavailable-provider text, 504 to the no-response
        // text, and 402 falls to the generic text with its code.
        var friendly = statusCode switch
        {
            400 => "⚠️ **Solicitud rechazada**: El proveedor de IA rechazó la solicitud (modelo, parámetros o formato inválidos).",
            401 or 403 => "🔑 **Error de API Key**: La API Key es inválida, expiró o no tiene permisos para este modelo.",
            404 => "🔍 **Modelo no encontrado**: El modelo o endpoint configurado no existe en el proveedor.",
            429 => "⏳ **Límite de cuota alcanzado**: El proveedor de IA rechazó la solicitud por exceso de uso. Intenta nuevamente en unos minutos.",
            504 => "🌐 **Sin respuesta del proveedor**: No se pudo conectar con el proveedor de IA o se superó el tiempo de espera.",
            >= 500 => "🛠️ **Proveedor no disponible**: El servicio de IA devolvió un error interno. Intenta nuevamente más tarde.",
            _ => $"❌ **Error del proveedor de IA** (HTTP {statusCode})."
        };

        // The detail is appended after "Detalle:" only when one could be extracted.
        var detail = ExtractErrorDetail(rawContent);
        return string.IsNullOrWhiteSpace(detail) ? friendly : $"{friendly} Detalle: {detail}";
    }

    /// <summary>
    /// Returns error.message when error is an object, or error itself when it is a string;
    /// otherwise it returns the raw text trimmed and cut to 300 characters. Exception messages
    /// passed in with 504 are not JSON and take the raw-text path.
    /// </summary>
    private static string? ExtractErrorDetail(string? rawContent)
    {
        if (string.IsNullOrWhiteSpace(rawContent)) return null;

        try
        {
            using var doc = JsonDocument.Parse(rawContent);
            // Valid JSON without a usable error member falls through to the raw-text branch below.
            if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("error", out var error))
            {
                if (error.ValueKind == JsonValueKind.Object && error.TryGetProperty("message", out var message)) return message.GetString();
                if (error.ValueKind == JsonValueKind.String) return error.GetString();
            }
        }
        catch (JsonException)
        {
            // No es JSON: se usa el texto crudo.
        }

        var text = rawContent.Trim();
        // Example: a 450-character body becomes its first 300 characters followed by an ellipsis.
        return text.Length > 300 ? text[..300] + "…" : text;
    }
}
