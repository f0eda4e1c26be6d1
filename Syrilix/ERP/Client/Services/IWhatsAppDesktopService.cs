using Microsoft.AspNetCore.Components.Web;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
#if WINDOWS
using System.Runtime.Versioning;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Navigation;
#endif
using System.Threading.Tasks;

namespace Syrilix.ERP.Client.Services;

public interface IWhatsAppDesktopService
{
    Task<bool> IsWhatsAppDesktopInstalledAsync();
    Task<bool> SendInvoiceAsync(string phoneNumber, string pdfPath, string message);
    Task OpenWhatsAppWebAsync(string phoneNumber, string message);
}
