using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Billing;

namespace Syrilix.Tenant.Client.Services.Onboarding;

/// <summary>
/// Slug availability can change between CheckSlugAvailabilityAsync and RegisterTenantAsync, so
/// registration may still fail.
/// </summary>
public interface ISelfServiceOnboardingClientService
{
    /// <summary>Verifica si un slug está disponible para registrar un nuevo tenant.</summary>
    Task<ServiceResponse<bool>> CheckSlugAvailabilityAsync(string slug, CancellationToken ct = default);

    /// <summary>Registra un nuevo tenant.</summary>
    Task<ServiceResponse<SelfServiceRegisterTenantResponse>> RegisterTenantAsync(SelfServiceRegisterTenantRequest request, CancellationToken ct = default);
}
