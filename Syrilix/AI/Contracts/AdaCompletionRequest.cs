/*
 * Describes one completion call: the user prompt, with optional chat history, tools and an image,
 * plus per-call overrides of the system instruction, temperature and token limit.
 */
using System.Collections.Generic;

namespace Syrilix.AI.Contracts;

public sealed record AdaCompletionRequest
{
    public AdaAppTag AppTag { get; init; }
    public AdaSkillTag SkillTag { get; init; }
    public string? SystemInstructionOverride { get; init; }
    public required string UserPrompt { get; init; }
    public IReadOnlyList<AdaMessage>? History { get; init; }
    public IReadOnlyList<AdaToolDescriptor>? Tools { get; init; }
    public string? Base64Image { get; init; }
    /// <summary>
    /// JPEG unless the caller sets another type.
    /// </summary>
    public string ImageMimeType { get; init; } = "image/jpeg";
    public bool ExpectJsonResponse { get; init; }
    public double? TemperatureOverride { get; init; }
    public int? MaxTokensOverride { get; init; }
    /// <summary>
    /// True by default, so a caller has to set it to false to opt out.
    /// </summary>
    public bool EnforceDailyQuota { get; init; } = true;
}
