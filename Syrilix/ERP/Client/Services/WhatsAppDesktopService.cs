using Microsoft.Maui.ApplicationModel;
using MudBlazor;
#if WINDOWS
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
#endif
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Client.Services;

public class WhatsAppDesktopService : IWhatsAppDesktopService
{
    private readonly ISnackbar _snackbar;

    public WhatsAppDesktopService(ISnackbar snackbar)
    {
        _snackbar = snackbar;
    }

    public Task<bool> IsWhatsAppDesktopInstalledAsync()
    {
        var possiblePaths = new[]
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WhatsApp", "WhatsApp.exe"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "WhatsApp", "WhatsApp.exe"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "WhatsApp", "WhatsApp.exe")
        };

        foreach (var path in possiblePaths)
        {
            if (File.Exists(path))
                return Task.FromResult(true);
        }

        return Task.FromResult(false);
    }

    public async Task<bool> SendInvoiceAsync(string phoneNumber, string pdfPath, string message)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                throw new ArgumentException("Phone number is required", nameof(phoneNumber));

            if (string.IsNullOrWhiteSpace(pdfPath) || !File.Exists(pdfPath))
                throw new ArgumentException("PDF file not found", nameof(pdfPath));

            var normalizedPhone = NormalizePhoneNumber(phoneNumber);
            var encodedMessage = Uri.EscapeDataString(message ?? string.Empty);
            var whatsappUrl = $"whatsapp://send?phone={normalizedPhone}&text={encodedMessage}";

            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
#if WINDOWS
                var dataPackage = new DataPackage();
                dataPackage.RequestedOperation = DataPackageOperation.Copy;
                
                var storageFile = await StorageFile.GetFileFromPathAsync(pdfPath);
                dataPackage.SetStorageItems(new[] { storageFile });
                Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(dataPackage);
#endif
            });

            await Launcher.Default.OpenAsync(new Uri(whatsappUrl));

            _snackbar.Add("Factura lista para pegar (Ctrl+V) en el chat de WhatsApp.", Severity.Info,
                config => { config.RequireInteraction = true; });

            return true;
        }
        catch (Exception ex)
        {
            _snackbar.Add(Msg.Get(Err.Ui.ActionError, "abrir WhatsApp", ex.Message), Severity.Error);
            return false;
        }
    }

    public async Task OpenWhatsAppWebAsync(string phoneNumber, string message)
    {
        try
        {
            var normalizedPhone = NormalizePhoneNumber(phoneNumber);
            var encodedMessage = Uri.EscapeDataString(message ?? string.Empty);
            var whatsappWebUrl = $"https://web.whatsapp.com/send?phone={normalizedPhone}&text={encodedMessage}";

            await Launcher.Default.OpenAsync(whatsappWebUrl);

            _snackbar.Add("WhatsApp Web abierto. Presione Ctrl + V para adjuntar el reporte PDF.",
                Severity.Info,
                config => { config.RequireInteraction = true; });
        }
        catch (Exception ex)
        {
            _snackbar.Add(Msg.Get(Err.Ui.ActionError, "abrir WhatsApp Web", ex.Message), Severity.Error);
        }
    }

    private string NormalizePhoneNumber(string phoneNumber)
    {
        var normalized = new string(phoneNumber.Where(c => char.IsDigit(c) || c == '+').ToArray());

        if (!normalized.StartsWith("+"))
            normalized = "+54" + normalized;

        if (normalized.Length < 9)
            throw new FormatException(Msg.Get(Err.WhatsApp.InvalidInternationalPhoneFormat));

        return normalized;
    }
}
