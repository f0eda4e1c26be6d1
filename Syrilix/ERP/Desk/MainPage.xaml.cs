/*
 * Hosts the Blazor web view and watches the native WebView2 runtime, so a crashed browser process
 * or a failed core initialization is logged as a fatal crash. The process-failure handler is
 * attached at once when the core already exists, and otherwise after the core's initialization
 * event fires.
 */
using System;
using Syrilix.ERP.Desk.Services.Logging;
using Microsoft.AspNetCore.Components.WebView;
using Microsoft.Maui.Controls;
using Microsoft.Web.WebView2.Core;

namespace Syrilix.ERP.Desk
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            blazorWebView.BlazorWebViewInitialized += OnBlazorWebViewInitialized;
        }

        private void OnBlazorWebViewInitialized(object sender, BlazorWebViewInitializedEventArgs e)
        {
            var webView2 = e.WebView;
            // A null native control leaves nothing to hook, so the method returns before logging
            // anything.
            if (webView2 == null)
            {
                return;
            }

            CrashReporter.LogInfo("WebView2 nativo inicializado en host Windows.", "WebView2");

            if (webView2.CoreWebView2 != null)
            {
                AttachProcessFailedHandler(webView2.CoreWebView2);
                return;
            }

            // Core not created yet, so attaching waits for its initialization; if that fails, the
            // exception is logged and no handler is attached.
            webView2.CoreWebView2Initialized += (initSender, initArgs) =>
            {
                if (initArgs.Exception != null)
                {
                    CrashReporter.LogFatalCrash(initArgs.Exception, "WebView2.CoreWebView2Initialized.Failed", null);
                    return;
                }

                if (webView2.CoreWebView2 != null)
                {
                    AttachProcessFailedHandler(webView2.CoreWebView2);
                }
            };
        }

        internal static void AttachProcessFailedHandler(CoreWebView2 core)
        {
            core.ProcessFailed += (procSender, procArgs) =>
            {
                // Failure kind, exit code and reason go into both the exception message and the
                // separate details argument.
                string details = $"Kind={procArgs.ProcessFailedKind}, ExitCode={procArgs.ExitCode}, Reason={procArgs.Reason}";
                CrashReporter.LogFatalCrash(
                    new InvalidOperationException("Fallo crítico en el proceso de WebView2 (" + details + ")"),
                    "WebView2.ProcessFailed",
                    details);
            };
        }
    }
}
