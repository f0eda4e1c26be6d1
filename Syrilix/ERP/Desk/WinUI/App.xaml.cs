using Microsoft.UI.Xaml;
using Wux = Microsoft.UI.Xaml;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace Syrilix.ERP.Desk.WinUI
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public partial class App : MauiWinUIApplication
    {
        public App()
        {
            // Velopack must run before any UI is created so it can handle install and update hooks
            // at process start.
            Velopack.VelopackApp.Build()
                .OnAfterInstallFastCallback((_) => LegacyClientMigrationHelper.CleanupLegacyClientArtifacts())
                .OnAfterUpdateFastCallback((_) => LegacyClientMigrationHelper.CleanupLegacyClientArtifacts())
                .OnFirstRun((_) => LegacyClientMigrationHelper.CleanupLegacyClientArtifacts())
                .OnRestarted((_) => LegacyClientMigrationHelper.CleanupLegacyClientArtifacts())
                .Run();

            // This also runs on every normal launch, so the cleanup must be safe to repeat.
            LegacyClientMigrationHelper.CleanupLegacyClientArtifacts();

            this.InitializeComponent();

            this.UnhandledException += (sender, args) =>
            {
                // Handled is not changed here, so the exception keeps its default outcome after
                // being logged.
                Services.Logging.CrashReporter.LogFatalCrash(
                    args.Exception,
                    origin: "WinUI.UnhandledException",
                    context: $"Handled: {args.Handled} | Message: {args.Message}");
            };
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
