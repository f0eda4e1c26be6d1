/*
 * Plain records that describe a copilot chat: an intent classification with confidence and
 * extracted parameters, role-tagged messages held in a conversation, and descriptors, calls and
 * results for tools. Only the conversation has behaviour. Prune returns a trimmed copy that keeps
 * the first system message and the newest non-system messages, which bounds how much history is
 * carried forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.ERP.Models.AI;

// ==========================================================================
// Copilot intents — what the user is asking about
// ==========================================================================

public record CopilotIntentResult
{
    public CopilotIntent Intent { get; init; }
    public double Confidence { get; init; }
    /// <summary>
    /// This property has no initializer, so it is null unless a creator sets it.
    /// </summary>
    public Dictionary<string, string> ExtractedParams { get; init; }
}

// ==========================================================================
// Copilot conversation message + conversation state
// ==========================================================================

public record CopilotMessage
{
    public CopilotRole Role { get; init; }
    public string Content { get; init; } = string.Empty;
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;
    public string ToolCallId { get; init; }
}

public record CopilotConversation
{
    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, so each conversation gets a fresh id.
    /// </summary>
    public string ConversationId { get; init; } = Guid.NewGuid().ToString("N");
    public Guid UserId { get; init; }
    public List<CopilotMessage> Messages { get; init; } = new();

    /// <summary>
    /// Prune to only the most recent messages to control token budget.
    /// Keeps the first system prompt + last N non-system messages.
    /// </summary>
    public CopilotConversation Prune(int maxMessages = 6)
    {
        // This check counts every message, whatever its role. With the default of 6, a history of
        // up to 7 messages comes back as the same instance, even if it has no system message.
        if (this.Messages.Count <= maxMessages + 1) // +1 for system
            return this;

        // Keep system prompt (first System message) + last N messages
        var systemMsg = this.Messages.FirstOrDefault(m => m.Role == CopilotRole.System);
        // Only the first system message survives; any later system messages are dropped here.
        // Example: 1 system plus 9 other messages with a limit of 6 gives the system message plus
        // the last 6, for 7 in all.
        var recent = this.Messages.Where(m => m.Role != CopilotRole.System)
            .TakeLast(maxMessages)
            .ToList();

        var pruned = new List<CopilotMessage>();
        if (systemMsg != null)
            pruned.Add(systemMsg);
        pruned.AddRange(recent);

        // A with-expression copies the record. The original conversation keeps its full list, and
        // both copies share the same message records.
        return this with { Messages = pruned };
    }
}

// ==========================================================================
// Tool definitions and calls
// ==========================================================================

public record CopilotToolDescriptor
{
    public string Name { get; init; } = string.Empty;
    public string Description { get; init; } = string.Empty;
    public object ParametersSchema { get; init; }
}

public record CopilotToolCall
{
    public string ToolName { get; init; } = string.Empty;
    public Dictionary<string, object> Arguments { get; init; } = new();
    /// <summary>
    /// This takes the first 8 of the 32 hex digits of a new GUID, giving a short per-call id.
    /// </summary>
    public string CallId { get; init; } = Guid.NewGuid().ToString("N")[..8];
}

public record CopilotToolResult
{
    public string CallId { get; init; } = string.Empty;
    public string Result { get; init; } = string.Empty;
    public bool Success { get; init; }
}
