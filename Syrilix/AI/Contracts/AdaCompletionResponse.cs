/*
 * Reports one completion call: its reply text or error, plus the provider, model, latency and
 * status code involved.
 */
namespace Syrilix.AI.Contracts;

public sealed record AdaCompletionResponse
{
    public bool IsSuccess { get; init; }
    /// <summary>
    /// Starts empty rather than null, so reading Text needs no null check.
    /// </summary>
    public string Text { get; init; } = string.Empty;
    public string ProviderUsed { get; init; } = string.Empty;
    public string ModelUsed { get; init; } = string.Empty;
    public int LatencyMs { get; init; }
    public int StatusCode { get; init; }
    public string? ErrorMessage { get; init; }
    public AdaToolCall? ToolCall { get; init; }
    public bool UsedFallback { get; init; }
}
