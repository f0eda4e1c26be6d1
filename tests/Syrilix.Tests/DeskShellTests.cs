/*
 * Tests the desk's shell screens with bUnit against the shared stub API: the licence gate, the
 * redirect to login, login itself, the lockscreen and password change. NewContext builds the
 * program's services on an empty host, copies them into a bUnit context and adds in-memory secure
 * storage, so each test starts with fresh client state while the stub's data persists for the
 * class. SignInAsync logs in through IAuthService before a page renders, and Path reads the
 * current route from NavigationManager. Other test classes reuse all three helpers.
 */
using System.Collections.Concurrent;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Desk.Components.Pages.Auth;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.Stub;

namespace Syrilix.Tests.DeskShell;

public class DeskShellTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    private BunitContext NewContext() => NewContext(stub.Host);

    /// <summary>A bunit context with the program's services: RegisterApplicationServices on a host builder pointed at the stand-in.</summary>
    internal static BunitContext NewContext(StubHost api)
    {
        // An empty builder reads no appsettings or environment, so only the keys below configure
        // the services.
        var builder = Host.CreateEmptyApplicationBuilder(new HostApplicationBuilderSettings());
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ApiSettings:ErpApiUrl"] = api.ErpUrl + "api/",
            ["ApiSettings:AdminApiUrl"] = api.AdminUrl,
            ["License:TenantId"] = "7d19d21b-1374-4a8d-9302-805ba5cb9e02"
        });
        builder.Services.AddLogging();
        builder.RegisterApplicationServices();
        builder.Services.AddScoped<IPermissionService, FrontendPermissionService>();

        var ctx = new BunitContext();
        // Loose mode answers JS calls that nobody set up with default values instead of failing,
        // and still records them in JSInterop.Invocations.
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        // Each descriptor is copied as it is, so lifetimes stay as the program registered them;
        // the host itself is never built.
        foreach (var descriptor in builder.Services)
        {
            ctx.Services.Add(descriptor);
        }
        ctx.Services.AddSingleton<IConfiguration>(builder.Configuration);
        // Registered after the copied descriptors. When one service is resolved the last
        // registration wins, so MemorySecureStorage is what pages get.
        ctx.Services.AddSingleton<ISecureStorageService, MemorySecureStorage>();
        return ctx;
    }

    internal static async Task SignInAsync(BunitContext ctx, string user, string password)
    {
        var login = await ctx.Services.GetRequiredService<IAuthService>().LoginAsync(new LoginRequest { UserName = user, Password = password });
        // Fails at once with the stub's message if the credentials are refused, so callers need no
        // check of their own.
        Assert.True(login.Status, login.Message);
    }

    internal static string Path(BunitContext ctx)
    {
        var nav = ctx.Services.GetRequiredService<NavigationManager>();
        // ToBaseRelativePath drops the base URI, leading slash included, so the prefix makes the
        // home page read as / and login as /login.
        return "/" + nav.ToBaseRelativePath(nav.Uri);
    }

    [Fact]
    public async Task LicenseGate_shows_the_refusal_and_the_hardware_id()
    {
        await using var ctx = NewContext();
        // Read before rendering so the id the gate displays can be compared with the service's own
        // value.
        var hardwareId = ctx.Services.GetRequiredService<ILicenseValidationService>().GetHardwareId();

        var gate = ctx.Render<LicenseGate>();

        gate.WaitForAssertion(() =>
        {
            Assert.Contains("rechaza toda validación", gate.Find(".license-error").TextContent);
            Assert.Equal(hardwareId, gate.Find(".hardware-id").TextContent);
        }, TimeSpan.FromSeconds(10));
        // No Routes component under the gate means the refused licence keeps the application from
        // rendering at all.
        Assert.Empty(gate.FindComponents<Routes>());
    }

    [Fact]
    public async Task Routes_sends_an_anonymous_user_to_login_and_a_login_reaches_home_with_the_name()
    {
        await using var ctx = NewContext();
        var routes = ctx.Render<Routes>();
        // Routes redirects an anonymous user itself, so the path becomes /login without the test
        // navigating.
        routes.WaitForAssertion(() => Assert.Equal("/login", Path(ctx)), TimeSpan.FromSeconds(10));

        routes.WaitForElement(".login-user input").Input("admin");
        routes.Find(".login-password input").Input("Admin123!");
        routes.Find("button.login-submit").Click();

        routes.WaitForAssertion(() =>
        {
            Assert.Equal("/", Path(ctx));
            Assert.Contains("Hola, Ana Administradora", routes.Find(".home-greeting").TextContent);
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task A_wrong_password_shows_the_error_and_stays_on_login()
    {
        await using var ctx = NewContext();
        // Starting on /login lets the later Path check show that the page stayed there after the
        // refusal.
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/login");
        var login = ctx.Render<Login>();

        login.Find(".login-user input").Input("admin");
        login.Find(".login-password input").Input("no-es-la-clave");
        login.Find("button.login-submit").Click();

        // CustomHttpHandler answers a refused auth/login with a bare 401, so the page shows the client's own message for it.
        login.WaitForAssertion(() => Assert.False(string.IsNullOrWhiteSpace(login.Find(".login-error").TextContent)), TimeSpan.FromSeconds(10));
        Assert.Equal("/login", Path(ctx));
        Assert.False(ctx.Services.GetRequiredService<IAuthStateService>().IsAuthenticated);
    }

    [Fact]
    public async Task Lockscreen_unlocks_with_the_password_and_returns_home()
    {
        await using var ctx = NewContext();
        await SignInAsync(ctx, "admin", "Admin123!");
        var authState = ctx.Services.GetRequiredService<IAuthStateService>();
        // Locks the signed-in session first, so it is the unlock that clears IsLocked.
        await authState.SetLockedAsync(true);
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/lockscreen");

        var lockscreen = ctx.Render<Lockscreen>();
        lockscreen.Find("input").Input("Admin123!");
        lockscreen.FindAll("button").Single(b => b.TextContent.Contains("DESBLOQUEAR")).Click();

        lockscreen.WaitForAssertion(() =>
        {
            Assert.False(authState.IsLocked);
            Assert.Equal("/", Path(ctx));
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Change_password_saves_the_new_password()
    {
        await using var ctx = NewContext();
        await SignInAsync(ctx, "vendedor", "Vendedor123!");
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/change-password");

        var page = ctx.Render<ChangePassword>();
        page.Find(".current-password input").Input("Vendedor123!");
        page.Find(".new-password input").Input("Vendedor456!");
        page.Find(".confirm-password input").Input("Vendedor456!");
        page.Find("button.change-password-submit").Click();

        page.WaitForAssertion(() => Assert.Equal("/", Path(ctx)), TimeSpan.FromSeconds(10));
        // Signing in with the new password proves the stub stored it.
        await SignInAsync(ctx, "vendedor", "Vendedor456!");
    }
}
