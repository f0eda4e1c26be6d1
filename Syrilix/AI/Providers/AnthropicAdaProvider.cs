/*
 * Sends one user prompt, optionally with a base64 image, to an Anthropic-style Messages endpoint
 * over plain HTTP and returns the result as an AdaCompletionResponse. CompleteAsync does all the
 * work. It checks the key and picks a base URL and model, replacing values that look like Gemini
 * leftovers. It then runs the outbound URL guard, builds the JSON body from the skill preset and
 * request overrides, posts it, and reads the reply text. StreamAsync and TestConnectionAsync both
 * call CompleteAsync, so they share its checks, defaults and error mapping. HTTP error bodies and
 * caught exceptions are turned into messages by GeminiAdaProvider.FormatFriendlyError.
 */
using System.Diagnostics;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using Syrilix.AI.Contexts;
using Syrilix.AI.Contracts;
using Syrilix.Shared.Security;
using Microsoft.Extensions.Logging;

namespace Syrilix.AI.Providers;

/// <summary>
/// Adaptador Anthropic Claude Messages API (<c>/v1/messages</c>).
/// 
/// CARACTERÍSTICAS:
/// • Consume Anthropic Claude Messages API vía HTTP directo, sin SDKs nativos.
/// • La instrucción de sistema se envía separada del mensaje del usuario.
/// • Timeout explícito de 30s por invocación.
/// • Validación de URLs via <see cref="SsrfUrlGuard" /> en cada invocación para prevenir ataques SSRF.
/// </summary>
public sealed class AnthropicAdaProvider : IAdaProvider
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger<AnthropicAdaProvider> _logger;

    public AnthropicAdaProvider(IHttpClientFactory httpClientFactory, ILogger<AnthropicAdaProvider> logger)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    /// <summary>
    /// This code is stamped as ProviderUsed on every response and as ProviderCode on connection
    /// test results.
    /// </summary>
    public string ProviderCode => "ANTHROPIC";

    public async Task<AdaCompletionResponse> CompleteAsync(AdaSettingsDto settings, AdaCompletionRequest request, CancellationToken ct = default)
    {
        var sw = Stopwatch.StartNew();

        // A null key becomes empty here, so a missing, empty or whitespace-only key returns a 401
        // response before any URL check or network call.
        var apiKey = settings.ApiKey?.Trim() ?? string.Empty;
        if (string.IsNullOrWhiteSpace(apiKey))
        {
            return new AdaCompletionResponse
            {
                IsSuccess = false,
                ProviderUsed = ProviderCode,
                StatusCode = 401,
                ErrorMessage = "🔑 **Error de API Key**: Debe ingresar una API Key válida para Anthropic Claude."
            };
        }

        var baseUrl = string.IsNullOrWhiteSpace(settings.BaseUrl) || settings.BaseUrl.Contains("googleapis.com", StringComparison.OrdinalIgnoreCase)
            ? "https://api.anthropic.com/v1"
            : settings.BaseUrl.TrimEnd('/');

        // The development/local flag is passed for both relaxations the guard accepts. A rejected
        // URL is logged and returns 403 with the guard's reason, and nothing is sent.
        var isDevInstance = SsrfUrlGuard.IsDevelopmentOrLocalEnvironment();
        if (!SsrfUrlGuard.TryValidateOutboundUrl(baseUrl, isDevInstance, isDevInstance, out _, out var reason))
        {
            _logger.LogWarning("Endpoint Anthropic bloqueado por Anti-SSRF: {Reason}", reason);
            return new AdaCompletionResponse
            {
                IsSuccess = false,
                ProviderUsed = ProviderCode,
                StatusCode = 403,
                ErrorMessage = $"Endpoint de IA bloqueado por seguridad Anti-SSRF: {reason}"
            };
        }

        // Model names starting with "gemini" are treated like blanks and replaced by the default
        // Claude model.
        var model = string.IsNullOrWhiteSpace(settings.ModelName) || settings.ModelName.StartsWith("gemini", StringComparison.OrdinalIgnoreCase)
            ? "claude-3-5-haiku-latest"
            : settings.ModelName.Trim();

        var preset = AdaContextRegistry.GetPresetForSkill(request.SkillTag);
        var systemPrompt = request.SystemInstructionOverride ?? preset.SystemInstruction;
        // Precedence is the request override, then the settings value if positive, then the preset
        // recommendation. For example, with no override, settings.MaxTokens 0 and a preset value
        // of 1024, the body sends 1024.
        var maxTokens = request.MaxTokensOverride ?? (settings.MaxTokens > 0 ? settings.MaxTokens : preset.RecommendedMaxTokens);

        // Without an image, content is the bare prompt string. With one, it becomes an array with
        // the image block first and the text block second; ImageMimeType is passed through
        // unchecked.
        var userContent = string.IsNullOrWhiteSpace(request.Base64Image)
            ? (object)request.UserPrompt
            : new object[]
            {
                new { type = "image", source = new { type = "base64", media_type = request.ImageMimeType, data = request.Base64Image } },
                new { type = "text", text = request.UserPrompt }
            };

        // The default serializer keeps these anonymous property names as written, which yields the
        // snake_case field max_tokens.
        var requestPayload = new
        {
            model = model,
            max_tokens = maxTokens,
            system = systemPrompt,
            messages = new[]
            {
                new { role = "user", content = userContent }
            }
        };

        try
        {
            // Each call gets a fresh client with its own 30 s timeout. A timeout, like
            // cancellation through ct, surfaces as an exception and ends in the 504 branch below.
            using var client = _httpClientFactory.CreateClient();
            client.Timeout = TimeSpan.FromSeconds(30);

            // A configured URL that already ends in "/messages" is used unchanged, so both the
            // base form and the full endpoint form work.
            var endpointUri = baseUrl.EndsWith("/messages", StringComparison.OrdinalIgnoreCase) ? baseUrl : $"{baseUrl}/messages";

            using var httpRequest = new HttpRequestMessage(HttpMethod.Post, endpointUri);
            httpRequest.Content = new StringContent(JsonSerializer.Serialize(requestPayload), Encoding.UTF8, "application/json");
            httpRequest.Headers.TryAddWithoutValidation("x-api-key", apiKey);
            httpRequest.Headers.TryAddWithoutValidation("anthropic-version", "2023-06-01");

            using var response = await client.SendAsync(httpRequest, ct);
            // The body is read before the status check so that error responses can pass it to the
            // friendly-error formatter.
            var content = await response.Content.ReadAsStringAsync(ct);
            sw.Stop();

            // Latencies are floored at 1 ms, so a recorded latency is never 0.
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

            // A success body that is not valid JSON makes Parse throw, and that is reported
            // through the catch as a 504.
            using var doc = JsonDocument.Parse(content);

            // Anthropic Claude success response structure: { content: [ { type: 'text', text: '...' } ], role: 'assistant' }
            var text = string.Empty;
            // Only the first content block's text is read. If it is absent, the result is still
            // IsSuccess true with empty Text.
            if (doc.RootElement.TryGetProperty("content", out var contentArr) && contentArr.ValueKind == JsonValueKind.Array && contentArr.GetArrayLength() > 0)
            {
                if (contentArr[0].TryGetProperty("text", out var textEl))
                {
                    text = textEl.GetString()?.Trim() ?? string.Empty;
                }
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
            // Any exception from sending, reading or parsing becomes a 504 response. The exception
            // message goes through the same formatter as HTTP error bodies.
            sw.Stop();
            _logger.LogWarning(ex, "Error invocando Anthropic Claude para Ada");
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
        // No incremental streaming happens here: the full completion is awaited and exactly one
        // chunk is yielded. On failure that chunk carries the error message as its text, and
        // IsComplete is false.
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
        // The probe sends a minimal prompt with a 16-token cap and skips daily quota enforcement.
        // The latency measured here also covers CompleteAsync's validation, so it can slightly
        // exceed p.LatencyMs.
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
                ? $"Anthropic Claude ({p.ModelUsed}) verificado exitosamente en {sw.ElapsedMilliseconds} ms."
                : $"Anthropic API devolvió HTTP {p.StatusCode}: {p.ErrorMessage}"
        };
    }
}
