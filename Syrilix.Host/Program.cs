// The program's start in place of 005's MauiProgram.CreateMauiApp (MAUI's Windows host can't build on Linux):
// the same culture, settings, services, file logger and crash reporter, with the Blazor UI served to a browser.
using System.Globalization;
using Microsoft.Extensions.FileProviders;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.Logging;
using Syrilix.Host.Components;

// The culture is set as the default for threads created later and on the current thread. Dates,
// numbers and currency then format as es-AR both in startup code and in request threads.
var culture = new CultureInfo("es-AR");
CultureInfo.DefaultThreadCurrentCulture = culture;
CultureInfo.DefaultThreadCurrentUICulture = culture;
Thread.CurrentThread.CurrentCulture = culture;
Thread.CurrentThread.CurrentUICulture = culture;

var builder = WebApplication.CreateBuilder(args);
// MudBlazor's and Blazor's own files straight from the build (dotnet run), whatever the environment.
builder.WebHost.UseStaticWebAssets();

Syrilix.ERP.Desk.Helpers.ConfigurationHelper.InitializeAppSettings(builder);
Syrilix.ERP.Desk.Extensions.ServiceCollectionExtensions.RegisterApplicationServices(builder);

builder.Services.AddScoped<IPermissionService, FrontendPermissionService>();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();

// Initialized before the handlers below are attached, so the first crash they report finds the
// reporter ready.
CrashReporter.Initialize();

AppDomain.CurrentDomain.UnhandledException += (s, e) =>
{
    CrashReporter.LogFatalCrash(e.ExceptionObject as Exception, "AppDomain.UnhandledException", $"IsTerminating: {e.IsTerminating}");
};

TaskScheduler.UnobservedTaskException += (s, e) =>
{
    CrashReporter.LogFatalCrash(e.Exception, "TaskScheduler.UnobservedTaskException", null);
    // Marking the exception observed stops the runtime from escalating it when unobserved task
    // exceptions are configured to end the process.
    e.SetObserved();
};

AppDomain.CurrentDomain.ProcessExit += (s, e) =>
{
    CrashReporter.LogInfo("El proceso está finalizando normalmente (ProcessExit).", "AppLifecycle");
};

builder.Logging.AddProvider(new FileLoggerProvider(LogLevel.Information));

var app = builder.Build();
// The connectivity polling that sets IsOffline, which the point of sale's offline path reads.
app.Services.GetRequiredService<IConnectivityStatusService>().StartPolling();

// The desk's static files (css, the JS functions the components call, help/*.md), where the MAUI host page pointed.
var deskWebRoot = Path.GetFullPath(Path.Combine(builder.Environment.ContentRootPath, "..", "Syrilix", "ERP", "Desk", "wwwroot"));
// With ServeUnknownFileTypes off, a file whose extension has no known content type is not served
// from here.
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(deskWebRoot),
    ServeUnknownFileTypes = false
});
// Razor component endpoints require the antiforgery middleware. It sits after the static files, so
// those are answered before it runs.
app.UseAntiforgery();

app.MapStaticAssets();
// Every route of the desk's pages answers with the host page; LicenseGate decides what it shows.
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(typeof(Syrilix.ERP.Desk.Components.LicenseGate).Assembly);

// Blocks until shutdown. The ProcessExit handler above runs after it returns.
app.Run();
