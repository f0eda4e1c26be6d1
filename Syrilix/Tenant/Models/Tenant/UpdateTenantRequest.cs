/*
 * Edit request for an existing tenant's name, status, AI Copilot settings and cloud sync; it
 * carries no slug, plan or limit fields.
 */
using Syrilix.Shared.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Tenant;

public class UpdateTenantRequest
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Required and capped at 50 characters; when the caller omits it, it defaults to "Active".
    /// </summary>
    [Required]
    [MaxLength(50)]
    public string Status { get; set; } = "Active";

    // === AI Copilot (Hybrid AI Copilot) ===
    public bool EnableCopilot { get; set; }

    // === WhatsApp (B2E authentication) ===
    public bool EnableAiNotifications { get; set; }
    public int? CopilotMaxTokens { get; set; }
    public int? CopilotCacheTtlMinutes { get; set; }
    public bool CloudSync { get; set; }
    [Sensitive] public string? AiApiKey { get; set; }
    public string? AiBaseUrl { get; set; }

    public string AiProvider { get; set; } = string.Empty;
    public string AiModel { get; set; } = string.Empty;
}
