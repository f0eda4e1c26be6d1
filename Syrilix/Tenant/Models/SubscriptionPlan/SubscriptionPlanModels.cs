using Syrilix.Shared.Models;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.SubscriptionPlan;

// ===================== Search =====================

public class SearchSubscriptionPlanRequest : PagedRequest
{
    public string? Name { get; set; }
    public string? AppCode { get; set; }
    public bool? Active { get; set; }
}

// ===================== Details (by id) =====================

public class GetSubscriptionPlanRequest
{
    public Guid SubscriptionPlanId { get; set; }
}

/// <summary>
/// Plan detail by id. Its fields mirror SaveSubscriptionPlanRequest so the client can edit them and
/// send them back with RowVersion.
/// </summary>
public class GetSubscriptionPlanResponse
{
    public Guid SubscriptionPlanId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Currency { get; set; } = "ARS";

    // Token de concurrencia optimista; el cliente lo devuelve sin modificar al guardar.
    public uint RowVersion { get; set; }

    // App asociada (tenant_admin.TAppModule.AppCode). Diferencia planes del CRM Valdavik
    // de planes de otras apps adjuntas del futuro. Copiado a TSubscription.AppCode.
    public string? AppCode { get; set; }

    public decimal MonthlyPrice { get; set; }

    public int TrialDays { get; set; }

    public bool IsFree { get; set; }

    // Descuento aplicado cuando el tenant cobra anual contra este plan.
    // La pasarela calcula el amount anual con (MonthlyPrice * 12) * (1 - el-descuento/100).
    public decimal AnnualDiscountPercent { get; set; }

    // Político: si TRUE, al iniciar el trial el sistema valida contra la pasarela que haya una
    // tarjeta cargada. Sin tarjeta, el trial no se habilita.
    public bool RequiresCardForTrial { get; set; }

    // Límites comerciales del plan (las tarifas extra viven acá y se copian
    // a TTenant al provisionar el tenant).
    // MaxCompanies / MaxWarehouses vienen desde el plan (no editable por el
    // tenant); cuando el admin necesita un valor distinto para un cliente
    // específico, override en TTenant.
    // MaxStorageMb sigue siendo el campo legacy de la columna física.
    public int MaxUsers { get; set; }
    public int MaxCompanies { get; set; } = 1;
    public int MaxWarehouses { get; set; } = 2;
    public decimal ExtraCompanyPrice { get; set; } = 15000m;
    public decimal ExtraWarehousePrice { get; set; } = 8000m;
    public decimal ExtraUserPrice { get; set; } = 5000m;
    public int MaxStorageMb { get; set; }

    // Límites de Community (se copian a TTenant al provisionar el tenant)
    public int BaseSocialChannels { get; set; } = 3;

    // Límites comerciales del plan (-1 ilimitado, 0 sin acceso al módulo, >0 cap).
    // Se lee en runtime desde tenancy.TSubscription por el helper
    // PlanLimitsAuthorizationHelper; el tenant override no existe en v1.
    public int MaxCommercialOffers { get; set; } = -1;
    /// <summary>
    /// The same -1 / 0 / &gt;0 rule applies to every cap below. A check must test -1 before
    /// comparing a count, or every count would exceed it.
    /// </summary>
    public int MaxSurplusOffers { get; set; } = -1;
    public int MaxJobOffers { get; set; } = -1;
    public int MaxPurchasePools { get; set; } = -1;
    public int MaxPurchaseRequests { get; set; } = -1;
    public int MaxShowroomItems { get; set; } = -1;

    // Pricing de boost (columnas directas para que el comando de compra no
    // tenga que parsear JSONB; el JSONB se mantiene solo como metadatos)
    public decimal BoostPrice7Days { get; set; } = 7500m;
    public decimal BoostPrice15Days { get; set; } = 12500m;
    public decimal BoostPrice30Days { get; set; } = 19900m;
    public decimal ExtraPublicationPrice { get; set; } = 4500m;
    // Renewal bucket del storage: bloque fijo en MB.
    public int BucketRenewalMb { get; set; } = 250;

    public decimal BucketRenewalPrice { get; set; } = 6500m;
    public int MaxBucketRenewals { get; set; } = 3;
    // Cámaras para controles de proximidad (Image Scanner app)
    public int MaxCameras { get; set; } = 4;

    public decimal ExtraCameraPrice { get; set; } = 7000m;

    // Cuota mensual de boost credits (Community Bonus y planes que la
    // incluyan override este valor con el feature grant de la app Boost).
    public int MonthlyBoostCredits { get; set; }

    public bool Active { get; set; }

    // Apps que el plan incluye (vía pivote tenancy.TPlanAppModule).
    // Si está vacío, no se asocia ninguna app (no debería pasar en uso normal).
    public List<Guid> AppModuleIds { get; set; } = new();

    // === Contrato comercial del plan ===
    // Title + body HTML del contrato que acompaña al plan via TTermsTemplate.
    // Todos los tenants que migren al plan reciben un nueva fila de TenantAcceptance
    // con la ContractVersion canónica en el momento de la migración.
    public string? ContractTitle { get; set; }

    public string? ContractBodyHtml { get; set; }
    public string? ContractVersion { get; set; }
}

// ===================== Save (create / update) =====================

public class SaveSubscriptionPlanRequest
{
    /// <summary>
    /// Nullable so one request type serves both create and update.
    /// </summary>
    public Guid? SubscriptionPlanId { get; set; }

    // Optimistic concurrency token. El cliente lo recibe en GET y lo devuelve
    // sin modificar en PUT. Si la fila cambió desde el GET, el UPDATE no
    // afecta ningún row y el service devuelve 409 Conflict.
    public uint RowVersion { get; set; }

    /// <summary>
    /// Required rejects null, empty and whitespace-only names. MaxLength counts characters, up to
    /// 100.
    /// </summary>
    [Required]
    [MaxLength(100)]
    public string Name { get; set; } = string.Empty;

    [MaxLength(500)]
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// Not required; MaxLength passes null, so only non-null values over 10 characters fail.
    /// </summary>
    [MaxLength(10)]
    public string Currency { get; set; } = "ARS";

    // App asociada (tenant_admin.TAppModule.AppCode). Solo lo persiste la pasarela; el backend
    // lo ignora. Resuelve el plan a copiar vía /plan-resolve?appCode=X.
    [MaxLength(64)]
    public string? AppCode { get; set; }

    public decimal MonthlyPrice { get; set; }

    public int TrialDays { get; set; }

    public bool IsFree { get; set; }

    /// <summary>
    /// Given in percent: 15 means 15%. No range attribute limits it.
    /// </summary>
    public decimal AnnualDiscountPercent { get; set; }

    public bool RequiresCardForTrial { get; set; }

    // Límites comerciales del plan. Defaults conservadores con tarifas extra
    // cargadas.
    public int MaxUsers { get; set; } = 1;
    public int MaxCompanies { get; set; } = 1;
    public int MaxWarehouses { get; set; } = 2;
    public decimal ExtraCompanyPrice { get; set; } = 15000m;
    public decimal ExtraWarehousePrice { get; set; } = 8000m;
    public decimal ExtraUserPrice { get; set; } = 5000m;
    public int MaxStorageMb { get; set; } = 1000;

    // Límites de Community (se copian a TTenant al provisionar el tenant)
    public int BaseSocialChannels { get; set; } = 3;

    // Límites comerciales del plan: todas las features ilimitadas por default (-1).
    public int MaxCommercialOffers { get; set; } = -1;
    /// <summary>
    /// The same -1 unlimited, 0 no access, &gt;0 cap rule as on GetSubscriptionPlanResponse.
    /// </summary>
    public int MaxSurplusOffers { get; set; } = -1;
    public int MaxJobOffers { get; set; } = -1;
    public int MaxPurchasePools { get; set; } = -1;
    public int MaxPurchaseRequests { get; set; } = -1;
    public int MaxShowroomItems { get; set; } = -1;
    /// <summary>
    /// These defaults repeat the literals on GetSubscriptionPlanResponse; changing one place does
    /// not update the other.
    /// </summary>
    public decimal BoostPrice7Days { get; set; } = 7500m;
    public decimal BoostPrice15Days { get; set; } = 12500m;
    public decimal BoostPrice30Days { get; set; } = 19900m;
    public decimal ExtraPublicationPrice { get; set; } = 4500m;
    public int BucketRenewalMb { get; set; } = 250;
    public decimal BucketRenewalPrice { get; set; } = 6500m;
    public int MaxBucketRenewals { get; set; } = 3;
    public int MaxCameras { get; set; } = 4;
    public decimal ExtraCameraPrice { get; set; } = 7000m;

    // Cuota mensual de boost credits por tenant. 0 = sin Boost incluido.
    public int MonthlyBoostCredits { get; set; }

    /// <summary>
    /// Defaults to true, so a create request that omits Active produces an active plan.
    /// </summary>
    public bool Active { get; set; } = true;

    // Apps que el plan incluye (reemplaza toda la colección al guardar).
    // Si está vacío, se mantiene solo lo existente (backward compatible para clientes legacy).
    public List<Guid> AppModuleIds { get; set; } = new();

    // === Contrato comercial asociado al plan ===
    // Si vienen ambos, el service genera o actualiza un TTermsTemplate vinculado al plan.
    // Si la versión no cambia y solo cambia el cuerpo, edita el template in-place; si la versión
    // cambia, crea un nuevo template y todos los TenantAcceptance posteriores de cada tenant que
    // usa el plan nacen con la versión nueva.
    public string? ContractTitle { get; set; }
    public string? ContractBodyHtml { get; set; }
    public string? ContractVersion { get; set; }
}

public class SaveSubscriptionPlanResponse
{
    public Guid EntityId { get; set; }
    /// <summary>
    /// Returns the new token so the client can save again without a fresh GET. Resending the old
    /// one goes down the 409 Conflict path.
    /// </summary>
    public uint RowVersion { get; set; }
}

// ===================== Delete =====================

public class DeleteSubscriptionPlanRequest
{
    public Guid SubscriptionPlanId { get; set; }
}

/// <summary>
/// Has no members; the result carries no body data.
/// </summary>
public class DeleteSubscriptionPlanResponse
{
}
