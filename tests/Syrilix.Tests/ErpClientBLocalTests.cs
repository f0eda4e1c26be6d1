using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services;
using MudBlazor;
using MudBlazor.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Email;
using Syrilix.ERP.Models.AI;
using Syrilix.ERP.Models.Email;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;

namespace Syrilix.Tests.ErpClientB;

/// <summary>
/// Local and offline: secure values, theme settings, the LiteDB cache (all under the temp app-data folder the
/// fixture sets), connectivity, catalog and sales sync, hotkeys. One class, so the LiteDB file is used by one test at a time.
/// </summary>
[Collection("LiteDB pending sales")]
public class ErpClientBLocalTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    private ServiceProvider _root = null!;

    /// <summary>
    /// Scoped services added on top of what ErpBRegistration.Build registers. Every provider in
    /// this class, online or offline, gets the same set.
    /// </summary>
    private static void Offline(IServiceCollection s) => s
        .AddScoped<IClientService, ClientService>()
        .AddScoped<ICompanyService, CompanyService>()
        .AddScoped<ICatalogSyncService, CatalogSyncService>()
        .AddScoped<ISaleService, SaleService>()
        .AddScoped<ISyncService, SyncService>();

    public Task InitializeAsync()
    {
        _root = ErpBRegistration.Build(stub.ErpApiUrl, stub.Host.AdminUrl, Offline);
        return Task.CompletedTask;
    }

    public async Task DisposeAsync() => await _root.DisposeAsync();

    /// <summary>A signed-in scope of the program's services against the given ERP address (the admin API stays up).</summary>
    private async Task<(ServiceProvider Root, IServiceProvider Sp)> SignedIn(string erpApiUrl)
    {
        // Each call builds a separate root, so a test can hold an offline provider and an online
        // one at the same time. The caller owns the returned root and must dispose it.
        var root = ErpBRegistration.Build(erpApiUrl, stub.Host.AdminUrl, Offline);
        var sp = root.CreateScope().ServiceProvider;
        // The login happens before returning, so services that need a session find a signed-in
        // user.
        await ErpBRegistration.LoginAsync(sp);
        return (root, sp);
    }

    [Fact]
    public async Task Secure_storage_keeps_a_value_until_removed()
    {
        var storage = _root.GetRequiredService<ISecureStorageService>();
        // A random key, so runs that share the store do not read each other's values.
        var key = "t5b-" + Guid.NewGuid().ToString("N");
        await storage.SetAsync(key, "secreto");
        // A new SecureStorageService instance reads the value back, which shows the value was
        // written to the store and was not kept only in the registered instance.
        Assert.Equal("secreto", await new SecureStorageService().GetAsync(key));
        await storage.RemoveAsync(key);
        Assert.True(string.IsNullOrEmpty(await storage.GetAsync(key)));
        // The module initializer set XDG_DATA_HOME to a temp folder, so the app-data directory
        // must resolve inside the temp path.
        Assert.StartsWith(Path.GetTempPath(), Microsoft.Maui.Storage.FileSystem.AppDataDirectory);
    }

    [Fact]
    public void Settings_theme_choice_survives_a_new_instance()
    {
        var settings = _root.GetRequiredService<SettingsService>();
        var changed = 0;
        // SetTheme and ToggleTheme each raise OnThemeChanged once, so the count must end at
        // exactly 2.
        settings.OnThemeChanged += () => changed++;
        var initial = settings.IsDarkMode;
        settings.SetTheme(!initial);
        // A new SettingsService reads the stored choice, which shows that SetTheme persisted the
        // value and did not only change it in memory.
        Assert.Equal(!initial, new SettingsService().IsDarkMode);
        settings.ToggleTheme();
        Assert.Equal(initial, new SettingsService().IsDarkMode);
        Assert.Equal(2, changed);
    }

    [Fact]
    public async Task Local_persistence_keeps_settings_and_pending_sales_in_the_app_data_file()
    {
        var local = _root.CreateScope().ServiceProvider.GetRequiredService<ILocalPersistenceService>();
        // InitializeAsync is called before any other method of the service.
        await local.InitializeAsync();
        var key = "t5b-" + Guid.NewGuid().ToString("N");
        await local.SetItemAsync(key, "valor");
        Assert.Equal("valor", await local.GetItemAsync<string>(key));
        await local.RemoveItemAsync(key);

        var sale = new SaveSaleRequest { ClientId = Guid.NewGuid(), PosName = "Caja", Total = 10 };
        // After saving, the request's Id is non-empty, and that Id is the key used to find and
        // delete the pending sale.
        await local.SavePendingSaleAsync(sale);
        Assert.NotEqual(Guid.Empty, sale.Id);
        Assert.Contains(await local.GetPendingSalesAsync(), s => s.Id == sale.Id);
        await local.DeletePendingSaleAsync(sale.Id);
        Assert.DoesNotContain(await local.GetPendingSalesAsync(), s => s.Id == sale.Id);
        Assert.True(File.Exists(LiteDbDatabaseFactory.DatabasePath));
        // The database file must exist and sit under the temp folder, not in the real home
        // directory.
        Assert.StartsWith(Path.GetTempPath(), LiteDbDatabaseFactory.DatabasePath);
    }

    [Fact]
    public async Task Sale_whose_request_is_cancelled_is_not_kept_to_be_sent_again()
    {
        // Unique keeps the prefix, a space and the first eight hex characters of a new Guid (for
        // example "Caja cancelada 1a2b3c4d"), so searches and checks by PosName only match this
        // test's sale.
        var posName = ApiStandIn.Unique("Caja cancelada");
        var (root, services) = await SignedIn(stub.ErpApiUrl);
        await using (root)
        {
            using var cancelled = new CancellationTokenSource();
            // The token is already cancelled before SaveSaleAsync starts. ThrowsAnyAsync also
            // accepts subclasses such as TaskCanceledException.
            await cancelled.CancelAsync();

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => services.GetRequiredService<ISaleService>().SaveSaleAsync(
                new SaveSaleRequest { ClientId = Guid.NewGuid(), PosName = posName, PosId = 3, Total = 850, InvoiceDt = DateTime.Now }, ct: cancelled.Token));
            // A cancelled request must not be taken for an outage, so no pending sale with this
            // PosName may remain in local storage.
            Assert.DoesNotContain(await services.GetRequiredService<ILocalPersistenceService>().GetPendingSalesAsync(), s => s.PosName == posName);
        }
    }

    [Fact]
    public async Task Sale_saved_while_the_api_is_down_is_kept_locally_and_sent_when_it_answers_again()
    {
        var posName = ApiStandIn.Unique("Caja offline");
        // DeadUrl returns a free loopback port with nothing listening on it, so every call made
        // through this provider fails to connect.
        var (offlineRoot, offline) = await SignedIn(ApiStandIn.DeadUrl("api/"));
        await using (offlineRoot)
        {
            var connectivity = offline.GetRequiredService<IConnectivityStatusService>();
            // The status check has to run first, so IsOffline is true before SaveSaleAsync decides
            // whether to store the sale locally.
            await connectivity.CheckStatusAsync();
            Assert.True(connectivity.IsOffline);

            var saved = await offline.GetRequiredService<ISaleService>().SaveSaleAsync(
                new SaveSaleRequest { ClientId = Guid.NewGuid(), PosName = posName, PosId = 3, Total = 850, InvoiceDt = DateTime.Now });
            Assert.True(saved.Status, saved.Message);
            Assert.Contains("se guardó localmente", saved.Message);
            // In the offline case EntityId is the id of the pending local sale, which is used to
            // find it below.
            var localId = saved.Data!.EntityId;
            Assert.Contains(await offline.GetRequiredService<ILocalPersistenceService>().GetPendingSalesAsync(), s => s.Id == localId);

            // The online provider uses the same app-data folder and so the same LiteDB file, which
            // lets the sync service see the sale queued by the offline provider.
            var (onlineRoot, online) = await SignedIn(stub.ErpApiUrl);
            await using (onlineRoot)
            {
                var onlineConnectivity = online.GetRequiredService<IConnectivityStatusService>();
                await onlineConnectivity.CheckStatusAsync();
                Assert.False(onlineConnectivity.IsOffline);

                var sync = online.GetRequiredService<ISyncService>();
                var completed = 0;
                sync.OnSyncCompleted += () => completed++;
                // A single sync run must raise OnSyncCompleted exactly once, clear the pending
                // sale, and leave exactly one sale with this PosName on the API.
                await sync.SyncPendingSalesAsync();
                Assert.Equal(1, completed);
                Assert.DoesNotContain(await online.GetRequiredService<ILocalPersistenceService>().GetPendingSalesAsync(), s => s.PosName == posName);

                var sent = await online.GetRequiredService<ISaleService>().SearchSalesAsync(new SearchSalesReport { SearchTerm = posName });
                Assert.True(sent.Status, sent.Message);
                Assert.Single(sent.Data!.Items);
            }
        }
    }

    [Fact]
    public async Task Catalog_synced_while_online_answers_product_searches_while_offline()
    {
        var name = ApiStandIn.Unique("Catalogo");
        var (onlineRoot, online) = await SignedIn(stub.ErpApiUrl);
        await using (onlineRoot)
        {
            Assert.True((await online.GetRequiredService<IProductService>().CreateProductAsync(new SaveProductRequest { Name = name, Active = true })).Status);
            // The catalog is copied into the local cache while the API answers, after the new
            // product exists.
            var synced = await online.GetRequiredService<ICatalogSyncService>().SyncProductsAsync();
            Assert.True(synced.Status, synced.Message);
        }

        var (offlineRoot, offline) = await SignedIn(ApiStandIn.DeadUrl("api/"));
        await using (offlineRoot)
        {
            // The status check marks this provider offline, so SearchProductsAsync has to answer
            // from the cache. The unique name makes exactly one match the expected result.
            await offline.GetRequiredService<IConnectivityStatusService>().CheckStatusAsync();
            var found = await offline.GetRequiredService<IProductService>().SearchProductsAsync(new SearchProductRequest { SearchTerm = name });
            Assert.True(found.Status, found.Message);
            Assert.Equal(name, Assert.Single(found.Data!.Items).Name);
        }
    }

    [Fact]
    public async Task Hotkey_registration_goes_to_the_js_module_and_a_press_runs_the_handler()
    {
        // A separate bUnit context provides JS interop, and SetupModule stands in for the import
        // of "./js/hotkeys.js".
        await using var ctx = new BunitContext();
        var module = ctx.JSInterop.SetupModule("./js/hotkeys.js");
        // The matchers accept any arguments, and the calls return without a result.
        module.SetupVoid("registerHotkey", _ => true).SetVoidResult();
        module.SetupVoid("unregisterHotkey", _ => true).SetVoidResult();
        ctx.Services.AddScoped<IHotkeyService, HotkeyService>();
        var hotkeys = ctx.Services.GetRequiredService<IHotkeyService>();

        var pressed = 0;
        await hotkeys.RegisterHotkeyAsync("F2", "ctrl", () => { pressed++; return Task.CompletedTask; });
        // The F2 and ctrl arguments are read from the recorded call, so the module must receive
        // the key first and the modifier second.
        var registered = module.VerifyInvoke("registerHotkey");
        Assert.Equal("F2", registered.Arguments[0]);
        Assert.Equal("ctrl", registered.Arguments[1]);

        // The press is delivered the same way the JS side would deliver it, as "modifier+key", and
        // it must run the handler registered for F2 with ctrl.
        await ((HotkeyService)hotkeys).OnHotkeyPressedAsync("ctrl+F2");
        Assert.Equal(1, pressed);

        await hotkeys.UnregisterHotkeyAsync("F2", "ctrl");
        // After unregistering, the same press finds no handler, so pressed stays at 1.
        await ((HotkeyService)hotkeys).OnHotkeyPressedAsync("ctrl+F2");
        Assert.Equal(1, pressed);
    }
}

/// <summary>Third-party integrations (unavailable in the stand-in: the client must say so), e-mail, version and health.</summary>
public class ErpClientBIntegrationTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    private const string Unavailable = "El servicio externo no está disponible en el entorno de prueba (stand-in).";
    private ServiceProvider _root = null!;
    /// <summary>
    /// One signed-in scope per test, created in InitializeAsync and disposed before the root in
    /// DisposeAsync.
    /// </summary>
    private IServiceScope _scope = null!;

    private static void Integrations(IServiceCollection s)
    {
        s.AddScoped<IAfipService, AfipService>()
            .AddScoped<IMercadoPagoBlazorService, MercadoPagoBlazorService>()
            .AddScoped<IPosNetService, PosNetService>()
            .AddScoped<IEmailClientService, EmailClientService>()
            .AddScoped<ISyrilixCopilotService, SyrilixCopilotService>()
            .AddScoped<IVersionService, VersionService>()
            .AddScoped<IHealthCheckService, HealthCheckService>();
    }

    public async Task InitializeAsync()
    {
        _root = ErpBRegistration.Build(stub.ErpApiUrl, stub.Host.AdminUrl, Integrations);
        _scope = _root.CreateScope();
        await ErpBRegistration.LoginAsync(_scope.ServiceProvider);
    }

    public async Task DisposeAsync()
    {
        _scope.Dispose();
        await _root.DisposeAsync();
    }

    private T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// A failed response must carry both the EXTERNAL_SERVICE_UNAVAILABLE code and the exact
    /// message above.
    /// </summary>
    private static void AssertUnavailable<T>(ServiceResponse<T> response)
    {
        Assert.False(response.Status);
        Assert.Equal("EXTERNAL_SERVICE_UNAVAILABLE", response.Error.ErrorCode);
        Assert.Equal(Unavailable, response.Error.ErrorMessage);
    }

    [Fact]
    public async Task Afip_and_mercado_pago_report_the_external_service_unavailable()
    {
        AssertUnavailable(await Get<IAfipService>().GetCurrenciesAsync());
        AssertUnavailable(await Get<IMercadoPagoBlazorService>().GetAccountInfoAsync());
    }

    [Fact]
    public async Task PosNet_terminal_payment_reports_the_terminal_error()
    {
        // Only the status and the message are checked for PosNet, not the error code.
        var payment = await Get<IPosNetService>().InitiateTerminalPayment(1500, "Venta 1");
        Assert.False(payment.Status);
        Assert.Equal(Unavailable, payment.Error.ErrorMessage);
    }

    [Fact]
    public async Task Copilot_send_usage_and_stream_say_the_service_is_unavailable()
    {
        var copilot = Get<ISyrilixCopilotService>();
        AssertUnavailable(await copilot.SendMessageAsync(new SendCopilotMessageRequest { Message = "¿Cuánto vendí hoy?" }));
        AssertUnavailable(await copilot.GetUsageAsync());

        var chunks = new List<CopilotStreamChunk>();
        // The stream must deliver exactly one chunk, which carries the unavailable message and is
        // marked complete.
        await copilot.StreamMessageAsync(new SendCopilotMessageRequest { Message = "Hola" }, chunks.Add);
        var chunk = Assert.Single(chunks);
        Assert.Equal(Unavailable, chunk.Text);
        Assert.True(chunk.IsComplete);
    }

    [Fact]
    public async Task Email_send_is_accepted_and_an_error_page_without_a_body_is_a_failed_send()
    {
        var sent = await Get<IEmailClientService>().SendEmailAsync(new SendEmailRequest
        {
            To = ["cliente@example.com"], Subject = "Factura", Body = "<p>Adjunta</p>", IsHtml = true
        });
        Assert.True(sent.Status, sent.Message);
        Assert.True(sent.Data);

        // An error page without a body (a proxy's 401) is a failed send, not an exception.
        var refused = await new EmailClientService(new AnsweringHandler(_ => new HttpResponseMessage(System.Net.HttpStatusCode.Unauthorized)).Client())
            .SendEmailAsync(new SendEmailRequest { To = ["cliente@example.com"], Subject = "Factura", Body = "Adjunta" });
        // A failed Status is all that is required here. Neither the message nor the code is
        // checked.
        Assert.False(refused.Status);
    }

    [Fact]
    public async Task WhatsApp_desktop_is_not_installed_and_a_missing_pdf_is_reported_in_a_snackbar()
    {
        // The snackbar needs the Blazor renderer's NavigationManager: the bunit context gives one.
        await using var ctx = new BunitContext();
        ctx.Services.AddMudServices();
        ctx.Services.AddScoped<IWhatsAppDesktopService, WhatsAppDesktopService>();
        var whatsapp = ctx.Services.GetRequiredService<IWhatsAppDesktopService>();
        // With WhatsApp Desktop absent, SendInvoiceAsync returns false for a random .pdf path that
        // does not exist, and it must show exactly one snackbar with Error severity.
        Assert.False(await whatsapp.IsWhatsAppDesktopInstalledAsync());
        Assert.False(await whatsapp.SendInvoiceAsync("+54 9 11 5555-0000", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf"), "Su factura"));
        var shown = Assert.Single(ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars);
        Assert.Equal(Severity.Error, shown.Severity);
    }

    [Fact]
    public async Task Version_and_health_come_from_the_api()
    {
        Assert.Equal("stand-in", await Get<IVersionService>().GetApiVersionAsync());
        var health = await Get<IHealthCheckService>().CheckHealthAsync();
        Assert.True(health.Status, health.Message);
        Assert.True(health.Data!.ApiStatus);
        // The API is up, so the health check succeeds overall, while AFIP is reported as down.
        Assert.False(health.Data.AfipStatus);
    }

    [Fact]
    public async Task Health_check_against_an_api_that_is_down_reports_a_connection_error()
    {
        // Built without a login, so the check only depends on the dead address. It must return a
        // failure with null Data and a non-empty message.
        await using var root = ErpBRegistration.Build(ApiStandIn.DeadUrl("api/"), stub.Host.AdminUrl, Integrations);
        var health = await root.CreateScope().ServiceProvider.GetRequiredService<IHealthCheckService>().CheckHealthAsync();
        Assert.False(health.Status);
        Assert.Null(health.Data);
        Assert.False(string.IsNullOrEmpty(health.Error.ErrorMessage));
    }
}
