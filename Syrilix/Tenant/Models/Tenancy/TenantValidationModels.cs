using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Tenancy;

public class TenantValidationResponse
{
    public Guid TenantId { get; set; }
    public string Slug { get; set; } = string.Empty;
    public string TenantName { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// Exact, case-sensitive comparison: only "Active" counts, and "active" or "ACTIVE" gives
    /// false. It is computed, so it cannot disagree with Status.
    /// </summary>
    public bool Active => Status == "Active";

    // Límites de estructura físico-organizacionales
    public int MaxCompanies { get; set; } = 1;
    public int MaxWarehouses { get; set; } = 2;

    // Cargos extra (costos de extensión)
    public decimal ExtraCompanyPrice { get; set; } = 15000.00m;
    public decimal ExtraWarehousePrice { get; set; } = 8000.00m;
    public decimal ExtraUserPrice { get; set; } = 5000.00m;

    // Límites de Community sobre el plan comercial (override)
    public int MaxSocialChannels { get; set; } = 3;
    public int MaxCameras { get; set; } = 4;
    public decimal ExtraCameraPrice { get; set; } = 7000.00m;

    // Nombre del plan comercial del tenant (tabla transaccional TSubscription + Cat* catálogo).
    // "Valdavik CRM" cuando tiene plan default, "Plan Libre" / "Community Only" si solo tiene Community, etc.
    public string PlanName { get; set; } = string.Empty;

    // Set de AppCodes de AppModules activos para el tenant. El front lo usa para gating de iconos del menú.
    public HashSet<string> ActiveAppModules { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    // Configuración AI Copilot (para no consultar a Tenant en cada request)
    public bool EnableCopilot { get; set; }
    public string AiProvider { get; set; } = string.Empty;
    public string AiModel { get; set; } = string.Empty;
    [Sensitive] public string? AiApiKey { get; set; }
    public string? AiBaseUrl { get; set; }
    /// <summary>
    /// Nullable here, while CreateTenantRequest and SaveTenantRequest default these to 500 and 5.
    /// </summary>
    public int? CopilotMaxTokens { get; set; }
    public int? CopilotCacheTtlMinutes { get; set; }

    // Límites de uso (para ejecución de comandos sin consultar a Tenant)
    public bool EnableAiNotifications { get; set; }
    public bool CloudSync { get; set; }
    public bool EnableStore { get; set; }

    // Límite de usuario
    public int MaxUsers { get; set; }

    // Límite de almacenamiento
    public int MaxStorageMb { get; set; }

    // Dispositivos permitidos (PCs físicas con multiples cajas/caceidas)
    public List<string> AuthorizedHardwareIds { get; set; } = new();

    public List<string> InactiveHardwareIds { get; set; } = new();

    // Timestamp Prueba de obsolescencia (cuándo se notificó que se excedió la cuota UserCreationGuard)
    public DateTime? UserQuotaExceededSince { get; set; }
}
