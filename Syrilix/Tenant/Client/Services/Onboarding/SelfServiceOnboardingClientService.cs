/*
 * Client for self-service tenant sign-up. One call asks the onboarding API whether a slug is still
 * free, and the other posts the registration request and returns the server's response.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Billing;
using System.Net.Http;

namespace Syrilix.Tenant.Client.Services.Onboarding;

public class SelfServiceOnboardingClientService : BaseApiService, ISelfServiceOnboardingClientService
{
    private const string ApiBase = "onboarding";

    public SelfServiceOnboardingClientService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<bool>> CheckSlugAvailabilityAsync(string slug, CancellationToken ct = default)
    {
        // The slug is placed into the route unescaped, so characters such as / or ? in it would
        // change the requested path.
        return await GetAsync<bool>($"onboarding/check-slug/{slug}", ct);
    }

    public async Task<ServiceResponse<SelfServiceRegisterTenantResponse>> RegisterTenantAsync(SelfServiceRegisterTenantRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SelfServiceRegisterTenantResponse>("onboarding/register", request, ct);
    }
}
