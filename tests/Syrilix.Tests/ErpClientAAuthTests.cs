using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Security.Cryptography;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Client.Services.Extensions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Draft;
using Syrilix.ERP.Client.Services.Security;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.Shared.Security;
using Syrilix.Stub;

namespace Syrilix.Tests.ErpClientA;

/// <summary>The tenant the stand-in's users belong to, in place of the desk's TenantProvider (005).</summary>
public sealed class FixedTenantProvider : IClientTenantProvider
{
    /// <summary>
    /// Returns the same fixed tenant id on every call, and never a tenant code.
    /// </summary>
    public Guid GetTenantId() => Guid.Parse("7d19d21b-1374-4a8d-9302-805ba5cb9e02");
    public string? GetTenantCodeOrNull() => null;
}

/// <summary>
/// The ERP client services as 005's RegisterApplicationServices (and MauiProgram's IPermissionService line) register
/// them; its CustomHttpHandler is out of the build, and BaseApiService attaches the session's token itself.
/// </summary>
public static class ErpClientARegistration
{
    public static ServiceProvider Build(ApiStandIn stub, Action<IServiceCollection>? more = null)
    {
        var services = new ServiceCollection();
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApiSettings:ErpApiUrl"] = stub.ErpApiUrl,
            ["ApiSettings:AdminApiUrl"] = stub.Host.AdminUrl
        }).Build();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddLogging();

        var baseAddress = configuration["ApiSettings:ErpApiUrl"]!;
        var timeoutMinutes = configuration.GetValue<int>("ApiSettings:TimeoutMinutes", 3);
        var adminApiUrl = configuration["ApiSettings:AdminApiUrl"] ?? "http://localhost:5006/";

        services.AddSyrilixAdminClientServices(options => options.BaseUrl = adminApiUrl);
        services.AddHttpClient("AdminApiClient", client =>
        {
            // Trimming a trailing slash before adding "/api/" gives one slash whether or not the
            // URL ends in one.
            client.BaseAddress = new Uri(adminApiUrl.TrimEnd('/') + "/api/");
            client.Timeout = TimeSpan.FromMinutes(timeoutMinutes);
        });
        services.AddHttpClient("SyrilixAPI", client =>
        {
            client.BaseAddress = new Uri(baseAddress);
            client.Timeout = TimeSpan.FromMinutes(timeoutMinutes);
        });
        // Any service taking a plain HttpClient gets the ERP API client.
        services.AddScoped<HttpClient>(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI"));

        // The tests resolve everything from the root provider, where a scoped service acts as one
        // shared instance. The ActiveUser filled by login is therefore the one a test reads back.
        services.AddScoped<ActiveUser>();
        services.AddScoped<IActiveUserLoader, ActiveUserLoader>();
        services.AddSingleton<IAuthStateService, AuthStateService>();
        services.AddSingleton<IImpersonationService, ImpersonationService>();
        // AuthService is built by hand so it gets the admin API client; the plain HttpClient
        // registration points at the ERP API.
        services.AddScoped<IAuthService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("AdminApiClient");
            return new AuthService(httpClient, sp.GetRequiredService<IAuthStateService>(),
                sp.GetRequiredService<IPermissionService>(), sp.GetRequiredService<ISecureStorageService>());
        });
        services.AddScoped<IPermissionService, FrontendPermissionService>();
        // A singleton in-memory store, so tokens written at login stay readable for the provider's
        // lifetime and vanish with it.
        services.AddSingleton<ISecureStorageService, MemorySecureStorage>();
        services.AddSingleton<IClientTenantProvider, FixedTenantProvider>();
        services.AddScoped<ILocalPersistenceService, LocalPersistenceService>();
        // The admin system client is resolved with GetService, so it is null when nothing
        // registers it.
        services.AddSingleton<IConnectivityStatusService>(sp =>
        {
            var httpClient = sp.GetRequiredService<IHttpClientFactory>().CreateClient("SyrilixAPI");
            return new ConnectivityStatusService(httpClient, sp.GetRequiredService<ILogger<ConnectivityStatusService>>(),
                sp.GetRequiredService<IAuthStateService>(), sp.GetService<IAdminSystemClient>());
        });

        services.AddScoped<IProductService, ProductService>();
        services.AddScoped<IPromotionService, PromotionService>();
        services.AddScoped<ICategoryService, CategoryService>();
        services.AddScoped<IClientService, ClientService>();
        services.AddScoped<IProviderService, ProviderService>();
        services.AddScoped<IMarkService, MarkService>();
        services.AddScoped<ISaleService, SaleService>();
        services.AddScoped<ITicketService, TicketService>();
        services.AddScoped<IBudgetService, BudgetService>();
        services.AddScoped<IWarehouseService, WarehouseService>();
        services.AddScoped<IWarehouseStockService, WarehouseStockService>();
        services.AddScoped<IPaymentIntegrationClientService, PaymentIntegrationClientService>();
        services.AddScoped<IEmailAccountClientService, EmailAccountClientService>();
        services.AddScoped<ICreditNoteService, CreditNoteService>();
        services.AddScoped<IDraftClientService, DraftClientService>();
        services.AddScoped<IPriceListService, PriceListService>();
        services.AddScoped<IClientSpecialPriceService, ClientSpecialPriceService>();
        services.AddScoped<IPriceCalculatorClientService, PriceCalculatorClientService>();
        services.AddScoped<ISaleOrderService, SaleOrderService>();
        services.AddScoped<IDeliveryNoteService, DeliveryNoteService>();
        services.AddScoped<IPriceHistoryService, PriceHistoryService>();
        services.AddScoped<IPointOfSaleServiceClient, PointOfSaleServiceClient>();
        services.AddScoped<IPaymentProviderService, PaymentProviderService>();
        // Runs after the standard registrations, so a caller's registration of the same service
        // type is the one GetRequiredService returns.
        more?.Invoke(services);
        return services.BuildServiceProvider();
    }

    /// <summary>A provider with "admin" signed in through the real IAuthService.</summary>
    public static async Task<ServiceProvider> SignedInAsync(ApiStandIn stub, string user = "admin", string password = "Admin123!", Action<IServiceCollection>? more = null)
    {
        // Login fails the calling test here with the server's message, before any of its own code
        // runs.
        var sp = Build(stub, more);
        var login = await sp.GetRequiredService<IAuthService>().LoginAsync(new LoginRequest { UserName = user, Password = password });
        Assert.True(login.Status, login.Message);
        return sp;
    }
}

public class ErpClientAAuthTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    /// <summary>
    /// Assigned in InitializeAsync before each test and disposed after it.
    /// </summary>
    private ServiceProvider _sp = null!;

    public Task InitializeAsync()
    {
        _sp = ErpClientARegistration.Build(stub);
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _sp.DisposeAsync();

    private T Get<T>() where T : notnull => _sp.GetRequiredService<T>();

    /// <summary>RFC 6238: HMAC-SHA1 over the 30-second counter with the base32-decoded secret, 6 digits.</summary>
    private static string TotpNow(string base32)
    {
        // Input must be uppercase base32; a character outside this alphabet gives IndexOf −1 and
        // spoils the buffer.
        const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
        var bytes = new List<byte>();
        int buffer = 0, bits = 0;
        // Each character adds 5 bits. Whenever 8 or more are gathered, the top 8 become a byte and
        // only the leftover bits are kept. For example, 2 characters give 10 bits: one byte with 2
        // bits left over.
        foreach (var c in base32.TrimEnd('='))
        {
            buffer = (buffer << 5) | alphabet.IndexOf(c);
            bits += 5;
            if (bits >= 8)
            {
                bytes.Add((byte)(buffer >> (bits - 8)));
                bits -= 8;
                buffer &= (1 << bits) - 1;
            }
        }
        // The TOTP counter is the number of whole 30-second steps since the Unix epoch.
        var counter = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;
        var message = new byte[8];
        // Writes the counter as 8 big-endian bytes, lowest byte last.
        for (var i = 7; i >= 0; i--, counter >>= 8) message[i] = (byte)(counter & 0xff);
        var hash = HMACSHA1.HashData(bytes.ToArray(), message);
        // The low nibble of the hash's last byte picks an offset of 0 to 15. Four bytes from
        // there, with the top bit cleared, form a 31-bit number.
        var offset = hash[^1] & 0x0f;
        var code = ((hash[offset] & 0x7f) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
        // The last six decimal digits, zero-padded.
        return (code % 1_000_000).ToString("D6");
    }

    [Fact]
    public async Task Login_keeps_the_user_and_token_and_fills_the_active_user()
    {
        var login = await Get<IAuthService>().LoginAsync(new LoginRequest { UserName = "vendedor", Password = "Vendedor123!", HardwareId = "HW-TEST-1" });

        Assert.True(login.Status, login.Message);
        var state = Get<IAuthStateService>();
        Assert.True(state.IsAuthenticated);
        Assert.Equal("vendedor", state.CurrentUser!.UserName);
        Assert.Equal(login.Data!.Token, state.Token);
        Assert.True(Get<IAuthService>().CheckTokenValidity());
        // Login stores the refresh token in secure storage under "refreshToken".
        Assert.Equal(login.Data.RefreshToken, await Get<ISecureStorageService>().GetAsync("refreshToken"));

        var active = Get<ActiveUser>();
        Assert.Equal(login.Data.UserId, active.UserId);
        Assert.Equal("Vendedor", active.RoleName);
        Assert.Contains("SALES", active.ActiveAppModules);
        Assert.Equal((PermissionFlags)31, active.StringPermissions["ERP_SALES_SALE"]);
        Assert.False(active.IsSuperAdmin);
    }

    [Fact]
    public async Task Login_with_a_wrong_password_is_refused_and_keeps_nobody()
    {
        var login = await Get<IAuthService>().LoginAsync(new LoginRequest { UserName = "admin", Password = "incorrecta" });

        Assert.False(login.Status);
        Assert.Equal("INVALID_CREDENTIALS", login.ErrorCode);
        Assert.Contains("incorrectos", login.Error!.ErrorMessage);
        Assert.False(Get<IAuthStateService>().IsAuthenticated);
    }

    [Fact]
    public async Task Two_factor_login_asks_for_the_code_then_signs_in_with_the_totp()
    {
        var auth = Get<IAuthService>();
        var first = await auth.LoginAsync(new LoginRequest { UserName = "seguro", Password = "Seguro123!" });
        Assert.True(first.Status, first.Message);
        Assert.True(first.Data!.RequiresTwoFactor);
        Assert.False(Get<IAuthStateService>().IsAuthenticated);

        // The wrong code is chosen so it can't be the current TOTP: 000000, or 111111 when 000000
        // happens to be current.
        var wrong = await auth.VerifyTwoFactorAsync(first.Data.UserId, first.Data.TwoFactorChallengeToken!, "000000" == TotpNow("EL7OVV3OAKHRQAK5") ? "111111" : "000000");
        Assert.False(wrong.Status);
        Assert.Equal("INVALID_2FA_CODE", wrong.ErrorCode);

        // The same challenge token still verifies after a rejected code.
        var verified = await auth.VerifyTwoFactorAsync(first.Data.UserId, first.Data.TwoFactorChallengeToken!, TotpNow("EL7OVV3OAKHRQAK5"));
        Assert.True(verified.Status, verified.Message);
        Assert.Equal("seguro", Get<IAuthStateService>().CurrentUser!.UserName);
        Assert.True(Get<ActiveUser>().IsSuperAdmin);
    }

    [Fact]
    public async Task Refresh_token_rotates_the_session_token_and_the_old_refresh_token_is_spent()
    {
        var auth = Get<IAuthService>();
        var login = await auth.LoginAsync(new LoginRequest { UserName = "admin", Password = "Admin123!" });
        Assert.True(login.Status, login.Message);
        var first = login.Data!.RefreshToken; // the state keeps this same object and rewrites it on refresh

        var refreshed = await auth.RefreshTokenAsync();

        Assert.True(refreshed.Status, refreshed.Message);
        // Refresh hands out a new refresh token, writes it to secure storage and makes the new
        // access token the session's token.
        Assert.NotEqual(first, refreshed.Data!.RefreshToken);
        Assert.Equal(refreshed.Data.AccessToken, Get<IAuthStateService>().Token);
        Assert.Equal(refreshed.Data.RefreshToken, await Get<ISecureStorageService>().GetAsync("refreshToken"));

        // The spent token is refused by the server (a fresh client, so no coalescing of the last rotation applies).
        using var http = new HttpClient { BaseAddress = new Uri(stub.Host.AdminUrl + "api/") };
        // Posts the first refresh token straight to the admin API, bypassing the client service.
        var reuse = await http.PostAsJsonAsync("auth/refresh-token", new { refreshToken = first });
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, reuse.StatusCode);
    }

    [Fact]
    public async Task A_session_whose_token_expired_comes_back_at_start_through_its_refresh_token()
    {
        Assert.True((await Get<IAuthService>().LoginAsync(new LoginRequest { UserName = "admin", Password = "Admin123!" })).Status);
        await using var restarted = ErpClientARegistration.Build(stub);
        var storage = restarted.GetRequiredService<ISecureStorageService>();
        foreach (var key in new[] { "currentUser", "refreshToken" })
            await storage.SetAsync(key, (await Get<ISecureStorageService>().GetAsync(key))!);
        // An unusable access token forces InitializeAsync to restore the session through the
        // refresh token.
        await storage.SetAsync("authToken", "vencido");

        var state = restarted.GetRequiredService<IAuthStateService>();
        await state.InitializeAsync();

        Assert.True(state.IsAuthenticated);
        Assert.Equal("admin", state.CurrentUser!.UserName);
        Assert.NotEqual("vencido", state.Token);
    }

    [Fact]
    public async Task Refresh_without_a_stored_refresh_token_is_an_error()
    {
        // The fresh provider has no stored refresh token to send.
        var refreshed = await Get<IAuthService>().RefreshTokenAsync();
        Assert.False(refreshed.Status);
        Assert.False(string.IsNullOrWhiteSpace(refreshed.Error?.ErrorMessage));
    }

    [Fact]
    public async Task Logout_clears_the_state_and_the_server_session()
    {
        var auth = Get<IAuthService>();
        var login = await auth.LoginAsync(new LoginRequest { UserName = "admin", Password = "Admin123!" });
        Assert.True(login.Status, login.Message);

        await auth.LogoutAsync();

        Assert.False(Get<IAuthStateService>().IsAuthenticated);
        Assert.Null(await Get<ISecureStorageService>().GetAsync("refreshToken"));
        // After logout the old access token gets 401 from the ERP API, so the server session
        // ended, not just the client's state.
        using var http = new HttpClient { BaseAddress = new Uri(stub.ErpApiUrl) };
        http.DefaultRequestHeaders.Authorization = new("Bearer", login.Data!.Token);
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, (await http.GetAsync("categories")).StatusCode);
    }

    [Fact]
    public async Task Unlock_accepts_the_session_password_and_refuses_another()
    {
        var auth = Get<IAuthService>();
        Assert.True((await auth.LoginAsync(new LoginRequest { UserName = "admin", Password = "Admin123!" })).Status);

        var ok = await auth.UnlockAsync("Admin123!");
        var bad = await auth.UnlockAsync("otra-clave");

        Assert.True(ok.Status && ok.Data, ok.Message);
        Assert.False(bad.Status);
        Assert.Equal("INVALID_PASSWORD", bad.ErrorCode);
    }

    [Fact]
    public async Task Change_password_needs_the_current_one_and_the_new_one_then_signs_in()
    {
        var auth = Get<IAuthService>();
        Assert.True((await auth.LoginAsync(new LoginRequest { UserName = "vendedor", Password = "Vendedor123!" })).Status);

        var wrong = await auth.ChangePasswordAsync(new ChangePasswordRequest { CurrentPassword = "no-es", NewPassword = "Nueva123!" });
        Assert.False(wrong.Status);
        Assert.Equal("INVALID_PASSWORD", wrong.ErrorCode);

        var changed = await auth.ChangePasswordAsync(new ChangePasswordRequest { CurrentPassword = "Vendedor123!", NewPassword = "Nueva123!" });
        Assert.True(changed.Status, changed.Message);
        try
        {
            Assert.False((await auth.LoginAsync(new LoginRequest { UserName = "vendedor", Password = "Vendedor123!" })).Status);
            Assert.True((await auth.LoginAsync(new LoginRequest { UserName = "vendedor", Password = "Nueva123!" })).Status);
        }
        finally
        {
            Assert.True((await auth.ChangePasswordAsync(new ChangePasswordRequest { CurrentPassword = "Nueva123!", NewPassword = "Vendedor123!" })).Status);
        }
    }

    [Fact]
    public async Task Forgot_then_reset_password_with_the_mailed_code()
    {
        var auth = Get<IAuthService>();
        const string email = "seguro@demo.com.ar";
        var forgot = await auth.ForgotPasswordAsync(email);
        Assert.True(forgot.Status, forgot.Message);

        using var http = new HttpClient { BaseAddress = new Uri(stub.Host.AdminUrl) };
        var code = (await http.GetFromJsonAsync<Syrilix.Shared.Models.ServiceResponse<string>>($"_stub/reset-token?email={Uri.EscapeDataString(email)}"))!.Data;
        Assert.Matches("^[0-9]{6}$", code!);

        // As with the TOTP, the wrong code is chosen so it never equals the real one.
        var badCode = await auth.ResetPasswordAsync(email, code == "000000" ? "111111" : "000000", "Segura456!");
        Assert.False(badCode.Status);
        Assert.Equal("INVALID_RESET_TOKEN", badCode.ErrorCode);

        var reset = await auth.ResetPasswordAsync(email, code!, "Segura456!");
        Assert.True(reset.Status, reset.Message);
        var login = await auth.LoginAsync(new LoginRequest { UserName = "seguro", Password = "Segura456!" });
        // The account keeps its two-factor requirement after a reset.
        Assert.True(login.Status && login.Data!.RequiresTwoFactor, login.Message);

        // Back to the configured password for the other tests of this class.
        Assert.True((await auth.ForgotPasswordAsync(email)).Status);
        var again = (await http.GetFromJsonAsync<Syrilix.Shared.Models.ServiceResponse<string>>($"_stub/reset-token?email={Uri.EscapeDataString(email)}"))!.Data;
        Assert.True((await auth.ResetPasswordAsync(email, again!, "Seguro123!")).Status);
    }

    [Fact]
    public async Task Impersonation_is_kept_in_the_secure_store_until_stopped()
    {
        var impersonation = Get<IImpersonationService>();
        var tenant = Guid.NewGuid();
        var changes = 0;
        // Counts OnChange notifications on this instance only.
        impersonation.OnChange += () => changes++;

        impersonation.StartImpersonation(tenant, "Comercio Demo S.A.", Guid.NewGuid(), "vendedor");
        Assert.True(impersonation.IsImpersonating);
        // The tenant id is written to secure storage as a string under "imp_tenantId".
        Assert.Equal(tenant.ToString(), await Get<ISecureStorageService>().GetAsync("imp_tenantId"));

        // A second instance over the same storage stands for a restart and reads the impersonation
        // back in InitializeAsync.
        var restored = new ImpersonationService(Get<ISecureStorageService>());
        await restored.InitializeAsync();
        Assert.Equal(tenant, restored.ImpersonatedTenantId);
        Assert.Equal("vendedor", restored.ImpersonatedUserName);

        await impersonation.StopImpersonationAsync();
        Assert.False(impersonation.IsImpersonating);
        // Two notifications: one from starting and one from stopping. The other instances'
        // initialisation isn't counted, since the handler is attached only to this instance.
        Assert.Equal(2, changes);
        var after = new ImpersonationService(Get<ISecureStorageService>());
        await after.InitializeAsync();
        Assert.False(after.IsImpersonating);
    }
}

/// <summary>A test class signed in as admin against its own stand-in, with the services registered as the program does.</summary>
public abstract class SignedInErpTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    private ServiceProvider _sp = null!;

    public async Task InitializeAsync() => _sp = await ErpClientARegistration.SignedInAsync(stub);

    public async Task DisposeAsync() => await _sp.DisposeAsync();

    protected T Get<T>() where T : notnull => _sp.GetRequiredService<T>();

    /// <summary>
    /// On failure the assertion shows the error's message, or the response's general message when
    /// there is no error. On success it returns Data, which the null-forgiving operator doesn't
    /// check.
    /// </summary>
    protected static T Ok<T>(Syrilix.Shared.Models.ServiceResponse<T> r)
    {
        Assert.True(r.Status, r.Error?.ErrorMessage ?? r.Message);
        return r.Data!;
    }
}
