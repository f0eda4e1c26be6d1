/*
 * One piece of a streamed reply, marking the end of the stream and any tool call.
 */
namespace Syrilix.AI.Contracts;

public sealed record AdaStreamChunk
{
    public string Text { get; init; }
    public bool IsComplete { get; init; }
    public string ConversationId { get; init; }
    public bool ToolCallInProgress { get; init; }
    public AdaToolCall? ToolCall { get; init; }
}
