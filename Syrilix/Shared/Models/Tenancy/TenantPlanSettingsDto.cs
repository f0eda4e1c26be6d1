using Syrilix.Shared.Serialization;

namespace Syrilix.Shared.Models.Tenancy;

/// <summary>
/// Configuración de features de un plan comercial (paquete ON/OFF + parámetros).
/// Se stockea en <c>TenantSetting(SectionKey="PlanSettings")</c>.
/// </summary>
public record TenantPlanSettingsDto
{
    /// <summary>Habilita el panel Copilot en el drawer.</summary>
    public bool EnableCopilot { get; init; } = false;

    /// <summary>Habilita notificaciones por email con resumen IA.</summary>
    public bool EnableAiNotifications { get; init; } = false;

    /// <summary>Proveedor IA: gemini | groq.</summary>
    public string? AiProvider { get; init; } = "gemini";

    /// <summary>Modelo LLM.</summary>
    public string? AiModel { get; init; } = "gemini-flash-latest";

    /// <summary>API key del proveedor (enmascarada en responses).</summary>
    [Sensitive]
    public string? AiApiKey { get; init; }

    /// <summary>Base URL del proveedor (default por provider).</summary>
    public string? AiBaseUrl { get; init; }

    /// <summary>Tope de tokens en el path Copilot /api/copilot/chat.</summary>
    public int? CopilotMaxTokens { get; init; }

    /// <summary>TTL del cache de respuestas IA en minutos.</summary>
    public int? CopilotCacheTtlMinutes { get; init; }

    /// <summary>
    /// Habilita el push de cambios a la nube (SignalR hub /hub/sync).
    /// Default true.
    /// </summary>
    public bool CloudSync { get; init; } = true;
}
