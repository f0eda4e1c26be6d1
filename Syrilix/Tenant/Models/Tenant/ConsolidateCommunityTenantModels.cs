namespace Syrilix.Tenant.Models.Tenant;

public sealed class ConsolidateCommunityTenantRequest
{
    /// <summary>
    /// This is the tenant reported back as RemovedCommunityTenantId; the target keeps its own id.
    /// </summary>
    public Guid SourceCommunityTenantId { get; set; }
    public Guid TargetTenantId { get; set; }
}

public sealed class ConsolidateCommunityTenantResponse
{
    /// <summary>
    /// Init-only, so the result is fixed once built.
    /// </summary>
    public Guid TargetTenantId { get; init; }
    public string TargetTenantName { get; init; } = string.Empty;
    public Guid RemovedCommunityTenantId { get; init; }

    /// <summary>
    /// Id del perfil comercial unificado que quedó asociado al tenant destino
    /// tras la consolidación. Null si el tenant destino no tenía ningún perfil
    /// (edge case: el comercial debería existir, pero por las dudas).
    /// </summary>
    public Guid? UnifiedBusinessProfileId { get; init; }

    /// <summary>
    /// True si, tras unificar, el tenant consolidado quedó con el plan
    /// "Community Pro Bonus": se migraron profiles al comercial y el plan
    /// comercial del tenant incluye BusinessModuleCommunityBonus (módulo
    /// comunidad sin costo extra). El comunitario de origen ya no tiene plan
    /// propio, queda como consolidado parcial.
    /// </summary>
    public bool UpgradedToCommunityProBonus { get; init; }
}
