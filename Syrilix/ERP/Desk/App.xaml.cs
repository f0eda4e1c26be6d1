/*
 * Application root that pins the es-AR culture for formatting and UI text on all threads, then
 * opens one titled window hosting the main page.
 */
using System.Globalization;
using System.Threading;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Syrilix.ERP.Desk
{
    public partial class App : Application
    {
        public App()
        {
            // Defaults cover threads started later; the current thread already exists, so it is
            // set directly too.
            var culture = new CultureInfo("es-AR");
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            InitializeComponent();
        }

        protected override Window CreateWindow(IActivationState activationState)
        {
            return new Window(new MainPage()) { Title = "Syrilix ERP" };
        }
    }
}
