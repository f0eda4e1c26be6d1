/*
 * Answers completion, streaming and connection-test calls with fixed text instead of contacting an
 * external model. The reply is canned JSON for three skill tags and a plain status sentence for
 * any other tag. Every completion reports success, status 200 and 1 ms latency, and is flagged as
 * a fallback. Streaming reuses the completion result and yields it as a single chunk.
 */
using System.Runtime.CompilerServices;
using Syrilix.AI.Contracts;

namespace Syrilix.AI.Providers;

/// <summary>
/// Ada 24/7 Heuristic Local Provider for execution at zero cost.
/// </summary>
public sealed class HeuristicLocalAdaProvider : IAdaProvider
{
    /// <summary>
    /// Matches the fallback key the factory looks up when a requested provider code is unknown.
    /// </summary>
    public string ProviderCode => "HEURISTIC_LOCAL";

    public Task<AdaCompletionResponse> CompleteAsync(AdaSettingsDto settings, AdaCompletionRequest request, CancellationToken ct = default)
    {
        string responseText;
        // Only the skill tag selects the reply, so the same request always yields the same text.
        // Settings and message content are never read.
        switch (request.SkillTag)
        {
            case AdaSkillTag.CrmWhatsAppReply:
                responseText = "{ \"suggestedText\": \"¡Hola! Gracias por contactarnos. ¿Podrías brindarnos más detalles sobre tus necesidades para poder asesorarte mejor?\" }";
                break;
            case AdaSkillTag.CrmLeadScoring:
                // The score is a fixed 50 whatever the lead data.
                responseText = "{ \"score\": 50, \"temperature\": \"Templado\", \"explanation\": \"Análisis heurístico local de Ada por defecto.\" }";
                break;
            case AdaSkillTag.CrmNextBestAction:
                // 1440 minutes is 24 hours, so the suggested follow-up falls one day later.
                responseText = "{ \"title\": \"Seguimiento\", \"description\": \"Enviar mensaje de seguimiento\", \"actionType\": \"WhatsApp\", \"suggestedMinutesOffset\": 1440 }";
                break;
            default:
                responseText = "Ada (Motor Heurístico Local activo): Operando en modo determinista sin consumo de tokens externos.";
                break;
        }

        var response = new AdaCompletionResponse
        {
            IsSuccess = true,
            Text = responseText,
            ProviderUsed = ProviderCode,
            ModelUsed = "ada-heuristic-local",
            LatencyMs = 1,
            StatusCode = 200,
            UsedFallback = true
        };

        // No asynchronous work happens here, so the task is already completed when returned.
        return Task.FromResult(response);
    }

    public async IAsyncEnumerable<AdaStreamChunk> StreamAsync(AdaSettingsDto settings, AdaCompletionRequest request, [EnumeratorCancellation] CancellationToken ct = default)
    {
        // The whole text arrives at once, so streaming callers receive exactly one chunk.
        var result = await CompleteAsync(settings, request, ct);
        yield return new AdaStreamChunk
        {
            Text = result.Text,
            IsComplete = false
        };
    }

    public Task<TestAdaConnectionResponse> TestConnectionAsync(AdaSettingsDto settings, CancellationToken ct = default)
    {
        // Succeeds without any network call or check of the settings.
        return Task.FromResult(new TestAdaConnectionResponse
        {
            IsSuccess = true,
            LatencyMs = 1,
            ProviderCode = ProviderCode,
            ModelTested = "Motor Heurístico Local 24/7",
            DiagnosticMessage = "Motor Heurístico / Determinista de Ada activo localmente ($0 costo por token)."
        });
    }
}
