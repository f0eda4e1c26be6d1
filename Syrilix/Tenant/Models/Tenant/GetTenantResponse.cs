using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Tenant;

public class GetTenantResponse
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Slug { get; set; } = string.Empty;
    public string? CustomDomain { get; set; }
    public string SchemaName { get; set; } = string.Empty;
    public string Status { get; set; } = "PendingProvisioning";
    public DateTime CreatedAt { get; set; }
    public string? CreatedBy { get; set; }

    // Administrador inicial (email/nombre desde User+Person; nunca exponer password/hash)
    public string? AdminEmail { get; set; }
    public string? AdminFullName { get; set; }

    // Contacto y fiscal (opcional; mismo flujo que Admin inicial)
    public string? Phone { get; set; }
    public string? TaxId { get; set; }
    public string? LegalName { get; set; }
    public string? TaxCondition { get; set; }
    public string? BillingAddress { get; set; }

    // AI Copilot status (ADM-US7)
    public bool EnableCopilot { get; set; }

    // WhatsApp (B2E authentication)
    public bool EnableAiNotifications { get; set; }
    public int? CopilotMaxTokens { get; set; }
    public int? CopilotCacheTtlMinutes { get; set; }
    public bool CloudSync { get; set; }
    public bool EnableStore { get; set; }
    [Sensitive] public string? AiApiKey { get; set; }
    public string? AiBaseUrl { get; set; }

    public string AiProvider { get; set; } = string.Empty;
    public string AiModel { get; set; } = string.Empty;

    // Subscription Plan
    public Guid? SubscriptionPlanId { get; set; }
    /// <summary>
    /// Nullable overrides: null means the plan value applies. The Effective* fields below carry the
    /// resolved number.
    /// </summary>
    public int? MaxUsers { get; set; }
    public int? MaxCompanies { get; set; }
    public int? MaxWarehouses { get; set; }

    // Parámetros comerciales efectivos (valor custom o valor del plan). Fuente única
    // para la pantalla de detalle del tenant, evitando que el front recalcule o lea
    // los campos crudos de forma inconsistente.
    public int EffectiveMaxUsers { get; set; }
    /// <summary>
    /// Example: MaxCompanies null with a plan of 1 gives 1 here; an override of 3 gives 3.
    /// </summary>
    public int EffectiveMaxCompanies { get; set; }
    public int EffectiveMaxWarehouses { get; set; }
    public decimal BasePlanPrice { get; set; }
    public decimal AddonsMonthlyPrice { get; set; }
    public decimal TotalMonthlyPrice { get; set; }

    // Límites de Community (override sobre el plan comercial)
    public int? MaxSocialChannels { get; set; }
    /// <summary>
    /// Null means the plan value applies, as for MaxSocialChannels.
    /// </summary>
    public int? MaxCameras { get; set; }

    // Plan tradicional (CRM) — las desactivaciones de addons se persisten directamente
    // en las filas de TSubscription; ya no hay campos override en TTenant.
    public bool BonusExtraQuantities { get; set; }

    // Addon AppModules asignados al tenant (incluye precio base + precio custom + bonificado)
    public List<TenantAddonModuleDto> AddonModules { get; set; } = new();

    // Community lifecycle — solo MonthlyBoostCredits y MaxSocialChannels son
    // moldeables hoy; los extras son informativos hasta materializar la
    // F3b-2 (infraestructura passthrough). El bonus jamás se reutiliza.
    public bool CommunityIsBonus { get; set; }
    public DateTime? CommunityPeriodEnd { get; set; }
    /// <summary>
    /// Plain int here, although SaveTenantRequest takes int?, so an unset value reads as 0.
    /// </summary>
    public int CommunityMonthlyBoostCredits { get; set; }
    public int CommunityExtraPublicationCredits { get; set; }
    public int CommunityExtraStorageMb { get; set; }

    // Plan info (UI only)
    public string? SubscriptionPlanName { get; set; }
    public string? SubscriptionPlanAppCode { get; set; }
    /// <summary>
    /// Marcador derivado del campo persistido: schemas creados via
    /// CommunityGuestPromotionService.ProvisionCommunityOnlySchemaAsync usan el
    /// prefijo "community_only_". UI lo usa para bloquear Save/Delete.
    /// </summary>
    public bool IsCommunityOnly => !string.IsNullOrWhiteSpace(SchemaName)
        && SchemaName.StartsWith("community_only_", StringComparison.OrdinalIgnoreCase);

    // Last activity (last login by any user of this tenant)
    public DateTime? LastActivityAt { get; set; }
}
