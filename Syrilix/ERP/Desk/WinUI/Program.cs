/*
 * Entry point for the app: Velopack processes its install and update hooks first, then WinRT COM
 * wrappers are set up. The WinUI application then starts with a dispatcher-queue synchronization
 * context, so awaits resume on the UI thread.
 */
using Microsoft.UI.Dispatching;
using System;
using System.Threading;

namespace Syrilix.ERP.Desk.WinUI
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Velopack.VelopackApp.Build().Run();

            WinRT.ComWrappersSupport.InitializeComWrappers();

            Microsoft.UI.Xaml.Application.Start((p) =>
            {
                var context = new DispatcherQueueSynchronizationContext(
                    DispatcherQueue.GetForCurrentThread());
                SynchronizationContext.SetSynchronizationContext(context);
                new App();
            });
        }
    }
}
