using System;

namespace Syrilix.Tenant.Models.Billing;

/// <summary>
/// Omitting AppCode targets COMMUNITY. An omitted TenantId arrives as Guid.Empty, not null.
/// </summary>
public class CancelTenantSubscriptionRequest
{
    /// <summary>
    /// Identifica al Tenant que desea cancelar su suscripción.
    /// </summary>
    public Guid TenantId { get; set; }
    /// <summary>
    /// Identifica la App comercial (ej: COMMUNITY).
    /// </summary>
    public string AppCode { get; set; } = "COMMUNITY";
    /// <summary>
    /// Opcional. Describe el motivo del retiro (telemetría).
    /// </summary>
    public string? Reason { get; set; }
}
