/*
 * Registers the tenant-side services on the same named HTTP clients as AddApiClients and runs them
 * through a bUnit test context against the fixture. Unlike the Admin clients, these services take
 * no token argument: they are built with IAuthStateService, which AuthService fills on login and
 * which keeps the session in the in-memory ISecureStorageService. Most tests therefore call
 * LoginAsync first, as the default "vendedor" user, and then call a service resolved from the same
 * context. RestoredStateAsync loads a fresh auth state from storage to show what a new session
 * would see, and two-factor codes are computed with OtpNet from base32 secrets.
 */
using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Json;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using OtpNet;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Models.Security.Users;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Auth;
using Syrilix.Tenant.Client.Services.Billing;
using Syrilix.Tenant.Client.Services.Contract;
using Syrilix.Tenant.Client.Services.Database;
using Syrilix.Tenant.Client.Services.Geography;
using Syrilix.Tenant.Client.Services.Onboarding;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Client.Services.System;
using Syrilix.Tenant.Client.Services.Tenant;
using Syrilix.Tenant.Models.App;
using Syrilix.Tenant.Models.AppModule;
using Syrilix.Tenant.Models.Billing;
using Syrilix.Tenant.Models.Contract;
using Syrilix.Tenant.Models.Database;
using Syrilix.Tenant.Models.Security.Authentication;
using Syrilix.Tenant.Models.SubscriptionPlan;
using Syrilix.Tenant.Models.Terms;
using ErpAuthState = Syrilix.ERP.Client.Services.IAuthStateService;
using ErpSecureStorage = Syrilix.ERP.Client.Services.ISecureStorageService;
using ErpRoleService = Syrilix.ERP.Client.Services.RoleService;
using GetAuditTrailRequest = Syrilix.Admin.Models.Audit.GetAuditTrailRequest;
using GetTenantDeviceRequest = Syrilix.Tenant.Models.Security.Tenants.GetTenantDeviceRequest;
using SaveCityRequest = Syrilix.Admin.Models.Cities.SaveCityRequest;
using SaveStateRequest = Syrilix.Admin.Models.States.SaveStateRequest;
using SaveTenantDeviceRequest = Syrilix.Tenant.Models.Tenant.SaveTenantDeviceRequest;
using SaveTenantRequest = Syrilix.Tenant.Models.Tenant.SaveTenantRequest;
using SearchCityRequest = Syrilix.Tenant.Models.Admin.City.SearchCityRequest;
using SearchLogRequest = Syrilix.Tenant.Models.Admin.System.SearchLogRequest;
using SearchStateRequest = Syrilix.Tenant.Models.Admin.State.SearchStateRequest;
using SearchTenantRequest = Syrilix.Tenant.Models.Tenant.SearchTenantRequest;

namespace Syrilix.Tests.ClientServices;

/// <summary>
/// Session values kept in memory: the desk's SecureStorageService writes a file in the user's app-data folder, which
/// every test process and a run of the desk would share.
/// </summary>
public sealed class TenantMemorySecureStorage : ISecureStorageService
{
    /// <summary>
    /// Registered as a singleton, so every scope, including the restored ones, reads and writes
    /// this one dictionary; ConcurrentDictionary tolerates calls from several async flows.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> _values = new();

    /// <summary>
    /// The indexer adds or overwrites, so a second SetAsync for the same key replaces the value;
    /// the string result is ignored by callers that await the plain Task.
    /// </summary>
    public Task SetAsync(string key, string value) => Task.FromResult(_values[key] = value);

    /// <summary>
    /// A missing key gives null and never throws.
    /// </summary>
    public Task<string?> GetAsync(string key) => Task.FromResult(_values.TryGetValue(key, out var value) ? value : null);

    /// <summary>
    /// Removing a key that is absent does nothing; the bool result is discarded.
    /// </summary>
    public Task RemoveAsync(string key) => Task.FromResult(_values.TryRemove(key, out _));
}

/// <summary>
/// 009's tenant services on the desk's clients: the one 009 service 005 registers (ContractClientService) sits on
/// "SyrilixAPI" with the tenant auth state, and the others are registered the same way; AuthService as 005's
/// IAuthService line ("AdminApiClient"); IRoleManagerService (which PermissionService asks when a login carries no
/// permissions) and its ERP auth state as 005's lines. The tenant auth state is 009's own (005's adapter from the ERP
/// auth state, ErpTenantAuthStateAdapter, is not used here), on a secure storage kept in memory.
/// </summary>
public static class TenantServicesRegistration
{
    /// <summary>
    /// Builds on AddApiClients so the named clients exist, then layers on the auth state and the
    /// services. The scoped registrations give each scope its own instances, which is how
    /// RestoredStateAsync gets a separate AuthStateService.
    /// </summary>
    public static IServiceCollection AddTenantServices(this IServiceCollection services, string erpApiUrl, string adminApiUrl,
        IEnumerable<KeyValuePair<string, string?>>? settings = null)
    {
        services.AddApiClients(erpApiUrl, adminApiUrl, settings);
        // One in-memory store for all scopes, so a session written by one scope's auth state can
        // be read back by another.
        services.AddSingleton<ISecureStorageService, TenantMemorySecureStorage>();
        services.AddScoped<IAuthStateService, AuthStateService>();
        // The desk's ERP secure storage and auth state are registered as singletons; of the
        // services here, only the role service is given them.
        services.AddSingleton<ErpSecureStorage, Syrilix.ERP.Client.Services.SecureStorageService>();
        services.AddSingleton<ErpAuthState, Syrilix.ERP.Client.Services.AuthStateService>();
        // The role service is given the AdminApiClient client and the ERP auth state, not the
        // tenant one.
        services.AddScoped<IRoleManagerService>(sp => new ErpRoleService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient"), sp.GetRequiredService<ErpAuthState>()));
        services.AddScoped<IPermissionService, PermissionService>();
        // Built by hand so that it gets the AdminApiClient client: login, two-factor and password
        // calls go to the Admin API, while the data services below use SyrilixAPI.
        services.AddScoped<IAuthService>(sp => new AuthService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient"),
            sp.GetRequiredService<IAuthStateService>(),
            sp.GetRequiredService<IPermissionService>()));
        // Same wiring that OnErpApi produces: the SyrilixAPI client plus the tenant auth state.
        services.AddScoped<IContractClientService>(sp => new ContractClientService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI"),
            sp.GetRequiredService<IAuthStateService>()));
        // Each service here goes through OnErpApi, so all of them sit on SyrilixAPI with the
        // tenant auth state.
        OnErpApi<IBillingClientService, BillingClientService>(services);
        OnErpApi<IBackupClientService, BackupClientService>(services);
        OnErpApi<IProvinceService, ProvinceService>(services);
        OnErpApi<ICityService, CityService>(services);
        OnErpApi<ISelfServiceOnboardingClientService, SelfServiceOnboardingClientService>(services);
        OnErpApi<ISecurityPolicyService, SecurityPolicyService>(services);
        OnErpApi<IUserService, UserService>(services);
        OnErpApi<IAppService, AppService>(services);
        OnErpApi<IAuditService, AuditService>(services);
        OnErpApi<IDashboardClientService, DashboardClientService>(services);
        OnErpApi<IErrorLogClientService, ErrorLogClientService>(services);
        OnErpApi<IStorageClientService, StorageClientService>(services);
        OnErpApi<ITermsTemplateClientService, TermsTemplateClientService>(services);
        OnErpApi<IAppModuleService, AppModuleService>(services);
        OnErpApi<ISubscriptionPlanService, SubscriptionPlanService>(services);
        OnErpApi<ITenantClientService, TenantClientService>(services);
        // Left to the container to construct; the test that reads the current tenant supplies
        // License:TenantId through the settings pairs.
        services.AddScoped<ITenantStateService, TenantStateService>();
        return services;
    }

    /// <summary>
    /// ActivatorUtilities fills constructor parameters first from the two explicit arguments,
    /// matched by type (the SyrilixAPI client and the tenant auth state), then from the provider.
    /// An implementation may therefore also take other registered dependencies, such as a logger.
    /// </summary>
    private static void OnErpApi<TService, TImplementation>(IServiceCollection services)
        where TService : class where TImplementation : TService =>
        services.AddScoped<TService>(sp => ActivatorUtilities.CreateInstance<TImplementation>(sp,
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI"), sp.GetRequiredService<IAuthStateService>()));
}

/// <summary>
/// Each test gets a new BunitContext, so the container, auth state and in-memory storage start
/// empty; the fixture's API data is shared across the class, which is why names come from
/// ApiStandIn.Unique.
/// </summary>
public class ClientServicesTenantTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    /// <summary>
    /// Passed as License:TenantId and expected back by the tenant state and in backup and billing
    /// requests.
    /// </summary>
    private const string DemoTenant = "7d19d21b-1374-4a8d-9302-805ba5cb9e02";
    /// <summary>
    /// Created with the test class instance, so each test has its own context, container and JS
    /// runtime.
    /// </summary>
    private readonly BunitContext _ctx = new();

    public Task InitializeAsync()
    {
        // Loose mode makes unplanned JS interop calls return default values instead of failing,
        // for any service that touches the JS runtime.
        _ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // The extra settings pair adds License:TenantId to the configuration that AddApiClients
        // builds.
        _ctx.Services.AddTenantServices(stub.ErpApiUrl, stub.AdminApiUrl, [new("License:TenantId", DemoTenant)]);
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _ctx.DisposeAsync();

    /// <summary>
    /// The tests rely on repeated calls returning the same auth state instance that AuthService
    /// updated during login.
    /// </summary>
    private T Get<T>() where T : notnull => _ctx.Services.GetRequiredService<T>();

    /// <summary>
    /// Both AuthService and the state it fills come from this context, so a successful login
    /// changes what the services resolved afterwards send.
    /// </summary>
    private async Task<ServiceResponse<LoginResponse>> LoginAsync(string user = "vendedor", string password = "Vendedor123!") =>
        await Get<IAuthService>().LoginAsync(new LoginRequest { UserName = user, Password = password });

    /// <summary>The auth state a new session (scope) loads from the secure storage.</summary>
    private async Task<IAuthStateService> RestoredStateAsync()
    {
        // A new scope gets a new AuthStateService that is empty until InitializeAsync reads the
        // shared singleton storage, as a restarted app would.
        var state = _ctx.Services.CreateScope().ServiceProvider.GetRequiredService<IAuthStateService>();
        await state.InitializeAsync();
        return state;
    }

    /// <summary>
    /// ComputeTotp uses the current UTC time step (30 seconds by default), so the code matches the
    /// server's only while both clocks agree on the step.
    /// </summary>
    private static string Totp(string secret) => new Totp(Base32Encoding.ToBytes(secret)).ComputeTotp();

    [Fact]
    public async Task Login_fills_the_stored_auth_state_and_permissions_and_logout_clears_them()
    {
        var auth = Get<IAuthService>();
        var state = Get<IAuthStateService>();
        var login = await LoginAsync();

        Assert.True(login.Status, login.Message);
        Assert.True(state.IsAuthenticated);
        Assert.Equal(("vendedor", login.Data!.Token), (state.CurrentUser!.UserName, state.Token));
        // CheckTokenValidity answers synchronously, while ValidateTokenAsync is awaited; both must
        // report valid right after login.
        Assert.True(auth.CheckTokenValidity());
        Assert.True(await auth.ValidateTokenAsync());
        var permissions = Get<IPermissionService>();
        // The vendedor login carries its own permissions: it may delete sales but not edit
        // products.
        Assert.True(permissions.HasPermission("ERP_SALES_SALE", PermissionAction.Delete));
        Assert.False(permissions.HasPermission("ERP_INV_PRODUCT", PermissionAction.Edit));
        // The existing comment applies to this edit; LoadPermissionsAsync then reloads from the
        // current user, so the edited map is the one checked.
        state.CurrentUser!.Permissions["ERP_INV_MARK"] = 0; // a key whose every allow flag is off grants nothing
        await permissions.LoadPermissionsAsync();
        Assert.False(permissions.HasAnyPermission("ERP_INV_MARK"));
        // HasAllPermissions is false as soon as one key grants nothing, even though ERP_SALES_SALE
        // does.
        Assert.False(permissions.HasAllPermissions("ERP_SALES_SALE", "ERP_INV_MARK"));
        // A scope restored from storage sees the same user, so the login wrote the session to the
        // shared storage.
        Assert.Equal("vendedor", (await RestoredStateAsync()).CurrentUser?.UserName);

        // Logout must clear both the live state and the stored copy, and after it
        // ValidateTokenAsync fails.
        await auth.LogoutAsync();
        Assert.False(state.IsAuthenticated);
        Assert.False((await RestoredStateAsync()).IsAuthenticated);
        Assert.False(await auth.ValidateTokenAsync());
        Assert.Equal("INVALID_CREDENTIALS", (await LoginAsync(password: "mala")).ErrorCode);
    }

    [Fact]
    public async Task Two_factor_login_needs_the_totp_code()
    {
        // This user has two-factor enabled: login returns a challenge and leaves the state
        // unauthenticated until the code is verified.
        var challenge = (await LoginAsync("seguro", "Seguro123!")).Data!;
        Assert.True(challenge.RequiresTwoFactor);
        Assert.False(Get<IAuthStateService>().IsAuthenticated);

        // A fixed wrong code is tried first; the same request object is then reused with only Code
        // changed to the current TOTP.
        var request = new VerifyTwoFactorRequest { UserId = challenge.UserId, ChallengeToken = challenge.TwoFactorChallengeToken, Code = "000000" };
        Assert.Equal("INVALID_2FA_CODE", (await Get<IAuthService>().VerifyTwoFactorAsync(request)).ErrorCode);
        request.Code = Totp("EL7OVV3OAKHRQAK5");
        Assert.True((await Get<IAuthService>().VerifyTwoFactorAsync(request)).Status);
        // The successful verification fills the auth state with the seguro user.
        Assert.Equal("seguro", Get<IAuthStateService>().CurrentUser!.UserName);
    }

    [Fact]
    public async Task Two_factor_setup_verify_and_disable()
    {
        var auth = Get<IAuthService>();
        await LoginAsync("admin", "Admin123!");
        Assert.True(Get<IPermissionService>().HasPermissions); // the admin login carries none: read from its roles
        // Setup returns the base32 secret from which Totp derives the current code.
        var secret = (await auth.SetupTwoFactorAsync()).Data!.SecretKey;
        Assert.True((await auth.VerifyTwoFactorSetupAsync(new VerifyTwoFactorSetupRequest { Code = Totp(secret) })).Data);
        // Once the setup is verified, the next admin login asks for the second factor instead of
        // returning a session.
        Assert.True((await LoginAsync("admin", "Admin123!")).Data!.RequiresTwoFactor);

        // A fresh challenge is verified so that an authenticated admin session exists, and the
        // disable call then runs under it with the password and a current code.
        var challenge = (await LoginAsync("admin", "Admin123!")).Data!;
        await auth.VerifyTwoFactorAsync(new VerifyTwoFactorRequest { UserId = challenge.UserId, ChallengeToken = challenge.TwoFactorChallengeToken, Code = Totp(secret) });
        Assert.True((await auth.DisableTwoFactorAsync(new DisableTwoFactorRequest { Password = "Admin123!", Code = Totp(secret) })).Data);
        // Disabling restores plain logins for admin, so later tests that log in as admin get a
        // token straight away.
        Assert.False((await LoginAsync("admin", "Admin123!")).Data!.RequiresTwoFactor);
    }

    [Fact]
    public async Task Forgotten_password_is_reset_then_changed_back()
    {
        var auth = Get<IAuthService>();
        const string email = "admin@demo.com.ar";
        // ForgotPasswordAsync only reports success; the reset code is then read over a plain
        // HttpClient from the fixture's _stub/resettoken endpoint on the Admin URL.
        Assert.True((await auth.ForgotPasswordAsync(new ForgotPasswordRequest { Email = email })).Status);
        using var mailbox = new HttpClient();
        var code = (await mailbox.GetFromJsonAsync<ServiceResponse<string>>($"{stub.AdminApiUrl}_stub/resettoken?email={email}"))!.Data!;

        // A wrong token must give INVALID_RESET_TOKEN, and the assertion shows the message if it
        // does not.
        var bad = await auth.ResetPasswordAsync(new ResetPasswordRequest { Email = email, Token = "999999x", NewPassword = "Nueva123!" });
        Assert.True(bad.ErrorCode == "INVALID_RESET_TOKEN", bad.Message);
        Assert.True((await auth.ResetPasswordAsync(new ResetPasswordRequest { Email = email, Token = code, NewPassword = "Nueva123!" })).Data);
        Assert.True((await LoginAsync("admin", "Nueva123!")).Status);
        // Changing back to the original password, under the session of the login just made, leaves
        // admin as the other tests expect.
        Assert.True((await auth.ChangePasswordAsync(new ChangePasswordRequest { CurrentPassword = "Nueva123!", NewPassword = "Admin123!" })).Data);
        Assert.True((await LoginAsync("admin", "Admin123!")).Status);
    }

    [Fact]
    public async Task Contract_status_is_pending_until_the_plan_contract_is_accepted()
    {
        await LoginAsync();
        var c = Get<IContractClientService>();
        // A random plan id, so no contract exists for it before this test saves one.
        var planId = Guid.NewGuid();
        Assert.Equal(planId, (await c.SaveContractForPlanAsync(new SavePlanContractRequest
        {
            PlanId = planId, AppCode = "ERP", TermsVersion = "2025.1", ContractTitle = "Términos", ContractBodyHtml = "<p>Condiciones</p>", IsActive = true
        })).Data);
        Assert.Equal("Términos", (await c.GetContractForPlanAsync(planId)).Data!.ContractTitle);

        // With the contract saved but not yet accepted, the ERP status requires acceptance and
        // carries the version and body to display.
        var pending = (await c.GetAppContractStatusAsync("ERP")).Data!;
        Assert.True(pending.RequiresAcceptance);
        Assert.Equal(("2025.1", "<p>Condiciones</p>"), (pending.CurrentRequiredVersion, pending.ContractBodyHtml));

        Assert.True((await c.AcceptContractAsync(new AcceptContractRequest { PlanId = planId, AppCode = "ERP", TermsVersion = "2025.1" })).Status);
        var accepted = (await c.GetAppContractStatusAsync("ERP")).Data!;
        Assert.False(accepted.RequiresAcceptance);
        // After acceptance, the same status call reports no pending acceptance and the accepted
        // version.
        Assert.Equal("2025.1", accepted.AcceptedVersion);
    }

    [Fact]
    public async Task Billing_answers_unpaid_and_keeps_the_gateway_config()
    {
        await LoginAsync();
        var c = Get<IBillingClientService>();
        // The fixture's ERP subscription is unpaid: the status, the expiration check and the
        // checkout all report it.
        var status = (await c.GetSubscriptionStatusAsync("ERP")).Data!;
        Assert.Equal(("Unpaid", false), (status.Status, status.IsActive));
        Assert.Equal("Unpaid", (await c.EvaluateSubscriptionExpirationAsync("ERP")).Data!.Status);

        var checkout = await c.CreateSubscriptionCheckoutAsync(new CreateSubscriptionCheckoutRequest
        {
            TenantId = Guid.Parse(DemoTenant), PlanId = Guid.NewGuid(), AppCode = "ERP", BillingCycle = "Monthly", TermsAccepted = true
        });
        Assert.Equal("SUBSCRIPTION_UNPAID", checkout.ErrorCode);
        // Checkout still returns Data, with Success false, alongside the SUBSCRIPTION_UNPAID error
        // code.
        Assert.False(checkout.Data!.Success);

        // The id returned by saving the gateway config must be the id that is read back.
        var id = (await c.SaveGatewayConfigAsync(new SaveGatewayConfigRequest { GatewayName = "MercadoPago", Environment = "Sandbox", IsActive = true })).Data;
        var config = (await c.GetGatewayConfigAsync()).Data!;
        Assert.Equal((id, "MercadoPago"), (config.Id, config.GatewayName));
    }

    [Fact]
    public async Task Database_backup_is_created_listed_and_downloaded()
    {
        await LoginAsync();
        var c = Get<IBackupClientService>();
        var request = new BackupRequest { FilenamePrefix = "prueba", TenantId = Guid.Parse(DemoTenant), Destination = BackupDestination.Download };
        Assert.True((await c.CreateBackupAsync(request)).Status);

        // Exactly one backup is listed, and the cloud listing returns that same single name.
        var name = Assert.Single((await c.GetBackupsAsync()).Data!);
        Assert.Equal(name, Assert.Single((await c.ListCloudBackupsAsync()).Data!).Name);
        // The downloaded stream must parse as a JSON object; await using disposes it when the test
        // ends.
        await using var stored = (await c.DownloadBackupAsync(name)).Data!;
        Assert.Equal(JsonValueKind.Object, (await JsonDocument.ParseAsync(stored)).RootElement.ValueKind);

        // The direct download of the same request returns bytes that must also be a JSON object.
        var direct = (await c.DownloadDirectBackupBytesAsync(request)).Data!;
        Assert.Equal(JsonValueKind.Object, JsonDocument.Parse(direct).RootElement.ValueKind);
        // The collection expression compares the schema list for the demo tenant with a single
        // expected name.
        Assert.Equal(["tenant_demo"], (await c.GetTenantSchemasAsync(Guid.Parse(DemoTenant))).Data!);
    }

    [Fact]
    public async Task Geography_states_and_cities_round_trip()
    {
        await LoginAsync();
        var states = Get<IProvinceService>();
        var cities = Get<ICityService>();
        var stateName = ApiStandIn.Unique("Provincia");
        // SaveStateAsync creates when StateId is absent and updates when it is set, returning the
        // id either way.
        var stateId = (await states.SaveStateAsync(new SaveStateRequest { Name = stateName })).Data;
        Assert.Equal(stateId, Assert.Single((await states.GetStateLookupAsync(new LookupRequest { SearchTerm = stateName })).Data!).AsGuid());
        Assert.Equal(stateId, (await states.SaveStateAsync(new SaveStateRequest { StateId = stateId, Name = stateName + " editada" })).Data);
        Assert.Equal(stateName + " editada", (await states.GetStateAsync(stateId)).Data!.Name);

        var cityId = (await cities.SaveCityAsync(new SaveCityRequest { StateId = stateId, Name = "Rosario" })).Data;
        // The search filters by name and StateId, so Single proves only this city matches within
        // the new state.
        Assert.Equal(cityId, Assert.Single((await cities.SearchCitiesAsync(new SearchCityRequest { Name = "Rosario", StateId = stateId })).Data!.Items).CityId);
        Assert.Equal(cityId, Assert.Single((await cities.GetCityLookupAsync(new LookupRequest(), stateId)).Data!).AsGuid());
        Assert.Equal(stateId, (await cities.GetCityAsync(cityId)).Data!.StateId);

        // The city is deleted before its state, and afterwards a search by the original state name
        // counts zero.
        Assert.True((await cities.DeleteCityAsync(cityId)).Data);
        Assert.True((await states.DeleteStateAsync(stateId)).Data);
        Assert.Equal(0, (await states.SearchStatesAsync(new SearchStateRequest { Name = stateName })).Data!.TotalCount);
    }

    [Fact]
    public async Task Onboarding_registration_takes_the_slug()
    {
        var c = Get<ISelfServiceOnboardingClientService>();
        // "demo" is already taken, and the new slug stays free until registration claims it.
        Assert.False((await c.CheckSlugAvailabilityAsync("demo")).Data);
        Assert.True((await c.CheckSlugAvailabilityAsync("panaderia-sol")).Data);
        // No LoginAsync in this test: the availability checks and the registration run without a
        // session.
        Assert.True((await c.RegisterTenantAsync(new SelfServiceRegisterTenantRequest
        {
            CompanyName = "Panadería Sol", Slug = "panaderia-sol", PlanId = Guid.NewGuid(), TermsAccepted = true,
            AdminFullName = "Sol Pérez", AdminEmail = "sol@panaderia.com.ar", AdminPassword = "Clave123!", AppCode = "ERP"
        })).Status);
        Assert.False((await c.CheckSlugAvailabilityAsync("panaderia-sol")).Data);
    }

    [Fact]
    public async Task Security_policy_saved_then_read()
    {
        await LoginAsync();
        var c = Get<ISecurityPolicyService>();
        // Three fields are saved and read back as one tuple.
        Assert.True((await c.SaveSecurityPolicyAsync(new SaveSecurityPolicyRequest { MinCharactersPassword = 10, AtLeastOneCapitalLetter = true, MaxLimitAttempts = 3 })).Data);
        var policy = (await c.GetSecurityPolicyAsync()).Data!;
        Assert.Equal((10, true, 3), (policy.MinCharactersPassword, policy.AtLeastOneCapitalLetter, policy.MaxLimitAttempts));
    }

    [Fact]
    public async Task Users_round_trip()
    {
        await LoginAsync();
        var c = Get<IUserService>();
        var name = ApiStandIn.Unique("cajero");
        // Create omits UserId and takes the new id from EntityId in the response.
        var id = (await c.SaveUserAsync(new SaveUserRequest { UserName = name, Password = "Clave123!", FirstName = "Caro", Active = true })).Data!.EntityId;
        Assert.Equal(id, Assert.Single((await c.SearchUsersAsync(new SearchUserRequest { SearchTerm = name })).Data!.Items).UserId);
        // The update carries the UserId and the changed first name, but no password.
        Assert.True((await c.SaveUserAsync(new SaveUserRequest { UserId = id, UserName = name, FirstName = "Carolina", Active = true })).Status);
        Assert.Equal("Carolina", (await c.GetUserAsync(new GetUserRequest { UserId = id })).Data!.FirstName);
        Assert.True((await c.DeleteUserAsync(id)).Data);
        // After the delete, the get reports failure through Status rather than through null data.
        Assert.False((await c.GetUserAsync(new GetUserRequest { UserId = id })).Status);
    }

    [Fact]
    public async Task Terms_templates_round_trip_and_latest_active()
    {
        await LoginAsync();
        var c = Get<ITermsTemplateClientService>();
        var id = (await c.SaveTermsTemplateAsync(new SaveTermsTemplateRequest { AppCode = "POS", TermsVersion = "1.0", TermsContent = "Texto", IsActive = true })).Data;
        // The search for POS among active templates must find only this one.
        Assert.Equal(id, Assert.Single((await c.SearchTermsTemplatesAsync(new SearchTermsTemplateRequest { SearchTerm = "POS", IsActive = true })).Data!.Items).Id);
        // Saving with Id must return that same id while the version moves to 1.1.
        Assert.Equal(id, (await c.SaveTermsTemplateAsync(new SaveTermsTemplateRequest { Id = id, AppCode = "POS", TermsVersion = "1.1", TermsContent = "Texto", IsActive = true })).Data);
        // With a null second argument, the latest active POS terms must be the edited 1.1 version.
        Assert.Equal("1.1", (await c.GetLatestActiveTermsAsync("POS", null)).Data!.TermsVersion);
        Assert.True((await c.DeleteTermsTemplateAsync(id)).Data);
        Assert.False((await c.GetTermsTemplateAsync(id)).Status);
    }

    [Fact]
    public async Task Storage_upload_list_download_delete()
    {
        await LoginAsync();
        var c = Get<IStorageClientService>();
        var bytes = "fecha;total\n2025-01-02;1500"u8.ToArray();
        var id = (await c.UploadFileAsync(new MemoryStream(bytes), "ventas.csv", "text/csv")).Data!;
        // ListFilesAsync(null) lists without a filter, so Contains is used, since other files may
        // be present.
        Assert.Contains((await c.ListFilesAsync(null)).Data!, f => f.Id == id && f.Name == "ventas.csv");

        using var copy = new MemoryStream();
        await (await c.DownloadFileAsync(id, "ventas.csv")).Data!.CopyToAsync(copy);
        // The downloaded stream must reproduce the uploaded bytes exactly.
        Assert.Equal(bytes, copy.ToArray());
        Assert.True((await c.DeleteFileAsync(id)).Data);
        Assert.DoesNotContain((await c.ListFilesAsync(null)).Data!, f => f.Id == id);
    }

    [Fact]
    public async Task Apps_and_app_modules_are_saved_looked_up_and_deleted()
    {
        await LoginAsync();
        var apps = Get<IAppService>();
        var modules = Get<IAppModuleService>();
        // Empty requests are accepted for both apps and modules, so the returned ids alone
        // identify them.
        var appId = (await apps.SaveAppAsync(new SaveAppRequest())).Data;
        Assert.True((await apps.GetAppByIdAsync(appId)).Status);
        Assert.Contains((await apps.GetAppLookupAsync(new LookupRequest())).Data!, i => i.AsGuid() == appId);
        var moduleId = (await modules.SaveAppModuleAsync(new SaveAppModuleRequest())).Data;
        Assert.Contains((await modules.GetAppModuleLookupAsync(new LookupRequest())).Data!, i => i.AsGuid() == moduleId);

        Assert.True((await modules.DeleteAppModuleAsync(moduleId)).Data);
        Assert.True((await apps.DeleteAsync(appId)).Data);
        Assert.False((await apps.GetAppByIdAsync(appId)).Status);
        // Zero modules after the delete means the fixture is expected to hold no other app
        // modules.
        Assert.Equal(0, (await modules.SearchAppModulesAsync(new SearchAppModuleRequest())).Data!.TotalCount);
    }

    [Fact]
    public async Task Audit_dashboard_and_error_log_views_answer()
    {
        await LoginAsync();
        // The fixture is expected to hold no audit entries or error logs, so the counts are zero
        // and the lists empty.
        Assert.Equal(0, (await Get<IAuditService>().SearchAuditAsync(new GetAuditTrailRequest { Page = 1, PageSize = 20 })).Data!.TotalCount);
        Assert.Empty((await Get<IAuditService>().GetEntityTypesAsync()).Data!);
        Assert.True((await Get<IDashboardClientService>().GetDashboardMetricsAsync()).Status);
        var logs = Get<IErrorLogClientService>();
        Assert.Equal(0, (await logs.SearchLogsAsync(new SearchLogRequest())).Data!.TotalCount);
        Assert.True((await logs.GetLogStatsAsync()).Status);
        Assert.Empty((await logs.GetLogCategoriesAsync()).Data!);
    }

    [Fact]
    public async Task Subscription_plans_round_trip()
    {
        await LoginAsync();
        var c = Get<ISubscriptionPlanService>();
        var name = ApiStandIn.Unique("Plan Pyme");
        // The price goes from 25000 to 30000: the update sends only id, name and price, and the
        // read-back must show the new price.
        var id = (await c.SaveSubscriptionPlanAsync(new SaveSubscriptionPlanRequest { Name = name, AppCode = "ERP", MonthlyPrice = 25000m, Currency = "ARS", Active = true })).Data;
        Assert.Equal(id, Assert.Single((await c.SearchSubscriptionPlansAsync(new SearchSubscriptionPlanRequest { Name = name })).Data!.Items).SubscriptionPlanId);
        // The lookup by search term must return only this plan, just as the search did.
        Assert.Equal(id, Assert.Single((await c.GetSubscriptionPlanLookupAsync(new LookupRequest { SearchTerm = name })).Data!).AsGuid());
        Assert.Equal(id, (await c.SaveSubscriptionPlanAsync(new SaveSubscriptionPlanRequest { SubscriptionPlanId = id, Name = name, MonthlyPrice = 30000m })).Data);
        Assert.Equal(30000m, (await c.GetSubscriptionPlanAsync(id)).Data!.MonthlyPrice);
        Assert.True((await c.DeleteSubscriptionPlanAsync(id)).Data);
        Assert.False((await c.GetSubscriptionPlanAsync(id)).Status);
    }

    [Fact]
    public async Task Tenants_and_their_devices_round_trip()
    {
        await LoginAsync();
        var c = Get<ITenantClientService>();
        var name = ApiStandIn.Unique("Ferretería");
        // The saved slug is checked through GetTenantAsync after the search and the lookup have
        // both found the id.
        var tenantId = (await c.SaveTenantAsync(new SaveTenantRequest { Name = name, Slug = "ferreteria", Status = "Active" })).Data!.EntityId;
        Assert.Equal(tenantId, Assert.Single((await c.SearchTenantsAsync(new SearchTenantRequest { Name = name })).Data!.Items).Id);
        Assert.Equal(tenantId, Assert.Single((await c.GetTenantLookupAsync(new LookupRequest { SearchTerm = name })).Data!).AsGuid());
        Assert.Equal("ferreteria", (await c.GetTenantAsync(tenantId)).Data!.Slug);

        var deviceId = (await c.SaveDeviceAsync(new SaveTenantDeviceRequest { TenantId = tenantId, HardwareId = "HW-FER-1", Name = "Caja 1" })).Data!.EntityId;
        var devices = (await c.GetTenantDevicesAsync(new GetTenantDeviceRequest { TenantId = tenantId })).Data!;
        // Single runs first inside the tuple, so Items[0] is that same single device whose id is
        // compared.
        Assert.Equal(("HW-FER-1", deviceId), (Assert.Single(devices.Items).HardwareId, devices.Items[0].Id));
        Assert.True((await c.DeleteDeviceAsync(deviceId)).Data);
        // The device is deleted before its tenant; the tenant get then fails by Status.
        Assert.True((await c.DeleteTenantAsync(tenantId)).Data);
        Assert.False((await c.GetTenantAsync(tenantId)).Status);
    }

    [Fact]
    public async Task Tenant_state_resolves_the_configured_tenant()
    {
        // No login: the current tenant comes from the License:TenantId given in InitializeAsync.
        var tenant = await Get<ITenantStateService>().GetCurrentTenantAsync();
        Assert.Equal((Guid.Parse(DemoTenant), "Comercio Demo S.A."), (tenant.Id, tenant.Name));
    }

    [Fact]
    public async Task A_rejected_token_gives_401()
    {
        // Placing a malformed token in the auth state is enough for the billing service to send
        // it, and the API answers UNAUTHORIZED.
        await Get<IAuthStateService>().SetUserAsync(new LoginResponse { UserName = "vendedor" }, "token.no.valido");
        Assert.Equal("UNAUTHORIZED", (await Get<IBillingClientService>().GetSubscriptionStatusAsync("ERP")).ErrorCode);
    }

    [Fact]
    public async Task Api_down_gives_the_connection_error()
    {
        // A separate context on unreachable URLs, with "api/" passed for the ERP one; no
        // License:TenantId is given.
        await using var ctx = new BunitContext();
        ctx.Services.AddTenantServices(ApiStandIn.DeadUrl("api/"), ApiStandIn.DeadUrl());
        var status = await ctx.Services.GetRequiredService<IBillingClientService>().GetSubscriptionStatusAsync("ERP");
        // Billing reports the network error code, while the login is only checked for failure.
        Assert.Equal(Err.Net.ConnectionError.Code, status.ErrorCode);
        Assert.False((await ctx.Services.GetRequiredService<IAuthService>().LoginAsync(new LoginRequest { UserName = "vendedor", Password = "x" })).Status);
    }
}
