/*
 * Builds the MAUI app. It sets the es-AR culture, moves WebView2 user data under the local
 * application data folder, and registers settings, application services, the permission service
 * and the Blazor web view. It then initializes the crash reporter and attaches global hooks that
 * send unhandled domain exceptions and unobserved task exceptions to it and log a normal process
 * exit. File logging is added just before the app is built.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;

namespace Syrilix.ERP.Desk
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var culture = new CultureInfo("es-AR");
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            string webViewDataFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "SyrilixCoreERP",
                "WebView2");
            // WebView2 reads this variable when it creates its environment, so it must be set
            // before any web view is created.
            Environment.SetEnvironmentVariable("WEBVIEW2_USER_DATA_FOLDER", webViewDataFolder);

            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .ConfigureFonts(fonts =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                });

            Helpers.ConfigurationHelper.InitializeAppSettings(builder);
            Extensions.ServiceCollectionExtensions.RegisterApplicationServices(builder);

            builder.Services.AddScoped<IPermissionService, FrontendPermissionService>();
            builder.Services.AddMauiBlazorWebView();

            // The reporter is initialized before the hooks below that write to it.
            CrashReporter.Initialize();

            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                // If ExceptionObject is not an Exception, the cast yields null and null is passed
                // on.
                CrashReporter.LogFatalCrash(e.ExceptionObject as Exception, "AppDomain.UnhandledException", $"IsTerminating: {e.IsTerminating}");
            };

            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                CrashReporter.LogFatalCrash(e.Exception, "TaskScheduler.UnobservedTaskException", null);
                // Marking it observed stops the runtime from treating the exception as unobserved
                // after it has been logged.
                e.SetObserved();
            };

            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                CrashReporter.LogInfo("El proceso está finalizando normalmente (ProcessExit).", "AppLifecycle");
            };

            // The provider receives LogLevel.Information as its level.
            builder.Logging.AddProvider(new FileLoggerProvider(LogLevel.Information));

            return builder.Build();
        }
    }
}
