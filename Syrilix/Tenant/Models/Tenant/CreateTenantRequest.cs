using Syrilix.Shared.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Tenant;

public class CreateTenantRequest
{
    /// <summary>
    /// No validation attributes, unlike SaveTenantRequest, so an empty Name or Slug passes model
    /// validation.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    public string Slug { get; set; } = string.Empty;

    // Identificación opcional del administrador inicial — si se informa se crea Person + User.
    public string AdminEmail { get; set; } = string.Empty;
    [Sensitive] public string AdminPassword { get; set; } = string.Empty;
    public string? AdminFullName { get; set; }
    public string? CustomDomain { get; set; }
    public string? CreatedBy { get; set; }

    // Contacto comercial + datos fiscales del cliente SaaS.
    // Solo se persisten si AdminEmail no es nulo (mismo flujo que crea Person + User).
    public string? Phone { get; set; }
    public string? TaxId { get; set; }
    public string? LegalName { get; set; }
    public string? TaxCondition { get; set; }
    public string? BillingAddress { get; set; }

    /// <summary>
    /// The default "PendingProvisioning" satisfies both Required and the 50-character limit, so
    /// omitting Status passes validation.
    /// </summary>
    [Required]
    [MaxLength(50)]
    public string Status { get; set; } = "PendingProvisioning";

    // === AI Copilot (Hybrid AI Copilot) ===
    public bool EnableCopilot { get; set; } = true;

    // === WhatsApp (B2E authentication) ===
    public bool EnableAiNotifications { get; set; } = false;
    public bool CloudSync { get; set; } = false;
    [Sensitive] public string? AiApiKey { get; set; }
    public string? AiBaseUrl { get; set; }

    public string AiProvider { get; set; } = "gemini";
    public string AiModel { get; set; } = "gemini-flash-latest";
    /// <summary>
    /// Non-nullable with defaults of 500 and 5, while the read and update models use int? for the
    /// same settings.
    /// </summary>
    public int CopilotMaxTokens { get; set; } = 500;
    public int CopilotCacheTtlMinutes { get; set; } = 5;
}
