using Syrilix.Shared.Messages;
using Syrilix.Shared.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Tenant;

public class SaveTenantRequest
{
    public Guid? Id { get; set; }

    /// <summary>
    /// Error text comes from the Messages resource key, so a renamed or missing key fails when
    /// validation runs.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages),
              ErrorMessageResourceName = "Validation_NameRequired")]
    [MaxLength(100)]
    public string Name { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages),
              ErrorMessageResourceName = "Validation_SlugRequired")]
    [MaxLength(100)]
    public string Slug { get; set; } = string.Empty;

    public string? CustomDomain { get; set; }

    [Required(ErrorMessageResourceType = typeof(Messages),
              ErrorMessageResourceName = "Validation_StatusRequired")]
    [MaxLength(50)]
    public string Status { get; set; } = "PendingProvisioning";

    // Administrador inicial opcional (con AdminEmail → Person + User Admin; sin email → flujo SaaS/trial).
    public string? AdminEmail { get; set; }
    [Sensitive] public string? AdminPassword { get; set; }
    [MaxLength(150)] public string? AdminFullName { get; set; }

    // Contacto y fiscal opcional del cliente SaaS — mismo flujo que el Admin inicial.
    [MaxLength(50)] public string? Phone { get; set; }
    [MaxLength(50)] public string? TaxId { get; set; }
    [MaxLength(200)] public string? LegalName { get; set; }
    [MaxLength(50)] public string? TaxCondition { get; set; }
    /// <summary>
    /// No MaxLength, unlike the other contact and tax fields.
    /// </summary>
    public string? BillingAddress { get; set; }

    // === AI Copilot (Hybrid AI Copilot) ===
    public bool EnableCopilot { get; set; } = true;

    // === WhatsApp (B2E authentication) ===
    public bool EnableAiNotifications { get; set; } = false;
    public bool CloudSync { get; set; } = false;
    /// <summary>
    /// Present here but not in CreateTenantRequest or UpdateTenantRequest.
    /// </summary>
    public bool EnableStore { get; set; } = false;
    [Sensitive] public string? AiApiKey { get; set; }
    public string? AiBaseUrl { get; set; }

    public string AiProvider { get; set; } = "gemini";
    public string AiModel { get; set; } = "gemini-flash-latest";
    /// <summary>
    /// Non-nullable with defaults of 500 and 5, while UpdateTenantRequest sends int? for the same
    /// two settings.
    /// </summary>
    public int CopilotMaxTokens { get; set; } = 500;
    public int CopilotCacheTtlMinutes { get; set; } = 5;

    // Subscription Plan id (optional)
    public Guid? SubscriptionPlanId { get; set; }

    // Limit overrides (null = usar valores del plan)
    public int? MaxUsers { get; set; }
    /// <summary>
    /// Example: MaxCompanies 3 overrides a plan of 1; null falls back to the plan's 1.
    /// </summary>
    public int? MaxCompanies { get; set; }
    public int? MaxWarehouses { get; set; }

    // Plan tradicional (CRM) — ajustes comerciales por tenant. Las desactivaciones de addons
    // viven en las filas de TSubscription (AppModule activo/inactivo + TotalPrice).
    public bool BonusExtraQuantities { get; set; }

    // Límites de Community (override sobre el plan comercial)
    public int? MaxSocialChannels { get; set; }
    public int? MaxCameras { get; set; }

    // AppModules asignados al tenant (addon modules para el plan comercial)
    public List<TenantAddonModuleDto> AddonModules { get; set; } = new();

    // Community lifecycle admin edit. Solo MonthlyBoostCredits es moldeable hoy
    // (es la propiedad que backend persiste en TTenant). Extras previstos en
    // TTenant pero aún no wireados al runtime (passthrough de archivos en F3b-2).
    public bool CommunityIsBonus { get; set; }
    public DateTime? CommunityPeriodEnd { get; set; }
    public int? CommunityMonthlyBoostCredits { get; set; }
    public int? CommunityExtraPublicationCredits { get; set; }  // informativo
    public int? CommunityExtraStorageMb { get; set; }           // informativo
}
