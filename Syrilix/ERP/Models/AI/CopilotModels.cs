namespace Syrilix.ERP.Models.AI;

/// <summary>
/// Usage information for the current billing period.
/// </summary>
public record CopilotUsageDto
{
    /// <summary>
    /// Plain counts for the period with no clamping, so Used can exceed Limit.
    /// </summary>
    public int Used { get; init; }
    public int Limit { get; init; }
}

/// <summary>
/// Request to send a message to the copilot.
/// </summary>
public record SendCopilotMessageRequest
{
    /// <summary>
    /// Optional existing conversation ID. Null starts a new conversation.
    /// </summary>
    public string? ConversationId { get; init; }

    /// <summary>
    /// The user message text.
    /// </summary>
    public string Message { get; init; } = string.Empty;
}

/// <summary>
/// A chunk of streamed text from the AI response.
/// </summary>
public record CopilotStreamChunk
{
    public string Text { get; init; } = string.Empty;
    /// <summary>
    /// Text defaults to empty, so a chunk that only carries a flag needs no text.
    /// </summary>
    public bool IsComplete { get; init; }
    public string? ConversationId { get; init; }
    public bool ToolCallInProgress { get; init; }
}

/// <summary>
/// Response from a copilot message.
/// </summary>
public record CopilotResponse
{
    public string ConversationId { get; init; } = string.Empty;
    public string Message { get; init; } = string.Empty;
    public bool FromCache { get; init; }
    /// <summary>
    /// Defaults to General whenever no intent is set.
    /// </summary>
    public CopilotIntent DetectedIntent { get; init; } = CopilotIntent.General;
}
