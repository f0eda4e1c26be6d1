using Syrilix.Shared.Serialization;

namespace Syrilix.Shared.Models.Payment;

/// <summary>
/// Request para crear un pago recurrente unificado contra la pasarela.
/// Cubre todos los casos de uso desde la venta de un plan nuevo en Admin:
/// 
/// <list type="bullet">
///   <item><description><see cref="PlanId"/> NO vacio: cobro de plan tradicional (CRM u otro).</description></item>
///   <item><description><see cref="PlanId"/> vacio + <see cref="AppCode"/> + <see cref="MonthlyPrice"/> &gt; 0: cobro de addon o app suelta.</description></item>
///   <item><description><see cref="PlanId"/> vacio + <see cref="AppCode"/> nulo o vacio: camino legacy, redirige al plan DEFAULT del catalogo.</description></item>
///   <item><description><see cref="PlanId"/> vacio + <see cref="AppCode"/> explicito pero <see cref="MonthlyPrice"/> = 0: el tenant activa esa app gratis desde el Admin (no deberia caer al default, sino quedar sin subscription con el AppModule activado).</description></item>
/// </list>
/// 
/// El Backend crea la suscripcion en su catalogo y luego invoca a la pasarela con este request.
/// </summary>
public class CreateRecurringCheckoutRequest
{
    /// <summary>
    /// Empty PlanId routes by AppCode; see the cases in the summary above.
    /// </summary>
    public Guid TenantId { get; set; }

    /// <summary>
    /// Id del plan del Catalogo que esta comprando el tenant (transaccional: addon o app suelta).
    /// Cuando viene vacio, la Pasarela resuelve el plan a usar segun <see cref="AppCode"/>:
    /// si no hay AppCode, redirige al plan DEFAULT del catalogo (Valdavik CRM hasta tanto se abran nuevos planes).
    /// </summary>
    public Guid PlanId { get; set; }
    /// <summary>
    /// Defaults to "CRM", so a request that never sets AppCode is not on the legacy path. Only an
    /// explicit null or empty string reaches the default plan.
    /// </summary>
    public string AppCode { get; set; } = "CRM";
    public string PlanName { get; set; } = string.Empty;
    /// <summary>
    /// With an empty PlanId and an explicit AppCode, zero means free activation and a positive
    /// value means an addon charge.
    /// </summary>
    public decimal MonthlyPrice { get; set; }
    public string Currency { get; set; } = "ARS";
    public string BillingCycle { get; set; } = "Monthly";

    /// <summary>
    /// Token generado por el SDK JS de MercadoPago en el frontend.
    /// Si viene vacio, MP devuelve un init_point al cual redirigir el navegador.
    /// </summary>
    [Sensitive]
    public string? CardToken { get; set; }

    /// <summary>
    /// Defaults to empty rather than null.
    /// </summary>
    public string PayerEmail { get; set; } = string.Empty;

    /// <summary>URL a la cual MP redirige al cliente luego de completar o cancelar el pago.</summary>
    public string? BackUrl { get; set; }

    /// <summary>
    /// Indica si el cliente aceptò explicitamente los terminos y condiciones del SaaS.
    /// Requerido; cuando es false el backend rechaza la solicitud de checkout.
    /// </summary>
    public bool TermsAccepted { get; set; }
}
