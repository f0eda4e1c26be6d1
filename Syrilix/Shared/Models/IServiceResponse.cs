namespace Syrilix.Shared.Models;

public interface IServiceResponse
{
    ServiceError Error { get; set; }

    /// <summary>
    /// Stable error code set by handlers without PlanLimitException (AUTH_TENANT_DISABLED,
    /// OUTLOOK_SUBJECT_MISMATCH, FAMILY_VIOLATED, etc.). Null when the error is unstructured.
    /// </summary>
    public string? ErrorCode { get; set; }

    /// <summary>
    /// Required plan hierarchically above the tenant's current plan, used to render CTA CheckoutModal.
    /// Only set by PlanLimitGuardMiddleware over PlanLimitException. Null when the error is not plan-related.
    /// </summary>
    public string? RequiredPlan { get; set; }

    /// <summary>
    /// Current plan limit when PlanLimitException was thrown.
    /// Only set by PlanLimitGuardMiddleware.
    /// </summary>
    public int? CurrentLimit { get; set; }

    /// <summary>
    /// Also get-only, so callers cannot set it directly.
    /// </summary>
    bool IsPlanLimitReached { get; }

    /// <summary>
    /// Get-only, unlike Error and Message, so the implementation computes it and callers cannot
    /// assign it.
    /// </summary>
    bool Status { get; }

    string Message { get; set; }
}
