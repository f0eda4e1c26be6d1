using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using MudBlazor;

namespace Syrilix.ERP.Desk.Services.File
{
    public class FileService : IFileService
    {
        private readonly IJSRuntime _jsRuntime;
        private readonly ILogger<FileService> _logger;
        private readonly IDialogService _dialogService;

        public FileService(IJSRuntime jsRuntime, ILogger<FileService> logger, IDialogService dialogService)
        {
            _jsRuntime = jsRuntime;
            _logger = logger;
            _dialogService = dialogService;
        }

        public async Task<string> SelectFolderAsync()
        {
            try
            {
                // Intentar con el selector de archivos de MAUI primero
                string selectedPath = await TrySelectFolderWithFilePicker();
                if (!string.IsNullOrEmpty(selectedPath))
                {
                    return selectedPath;
                }

                // Si falla, fallback con input manual
                return await ShowManualInputDialogAsync("Seleccionar Carpeta",
                    "El selector de carpetas no está disponible. Ingrese la ruta manualmente:");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error en SelectFolderAsync");
                return string.Empty;
            }
        }

        private async Task<string> TrySelectFolderWithFilePicker()
        {
            try
            {
                bool isDesktop = Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.WinUI;

                // En WinUI 3 (Desktop), FilePicker.Default suele usar COM (OBJECT_ALREADY_EXISTS 0x800700B7).
                // Invocamos directamente la API nativa de Windows FolderPicker usando WinRT.
                if (isDesktop)
                {
                    return await TryWindowsFolderPicker();
                }

                // En móvil (o si no es WinUI), usar FilePicker con un archivo para inferir carpeta (temporal)
                var fileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.WinUI, new[] { "*" } },
                    { DevicePlatform.macOS, new[] { "*" } },
                    { DevicePlatform.Android, new[] { "*/*" } },
                    { DevicePlatform.iOS, new[] { "*" } }
                });

                var result = await FilePicker.Default.PickAsync(new PickOptions
                {
                    PickerTitle = "Seleccione un archivo para obtener su carpeta",
                    FileTypes = fileTypes
                });

                if (result != null && !string.IsNullOrEmpty(result.FullPath))
                {
                    return Path.GetDirectoryName(result.FullPath) ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error en TrySelectFolderWithFilePicker");
            }

            return string.Empty;
        }


        private async Task<string> TryWindowsFolderPicker()
        {
#if WINDOWS
            try
            {
                var folderPicker = new Windows.Storage.Pickers.FolderPicker();
                folderPicker.FileTypeFilter.Add("*");

                // Vincular al HWND de la ventana actual de MAUI WinUI
                var window = Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault()?.Handler?.PlatformView as Microsoft.UI.Xaml.Window;
                if (window != null)
                {
                    var hwnd = WinRT.Interop.WindowNative.GetWindowHandle(window);
                    WinRT.Interop.InitializeWithWindow.Initialize(folderPicker, hwnd);
                }

                var folder = await folderPicker.PickSingleFolderAsync();
                if (folder != null)
                {
                    return folder.Path;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error en TryWindowsFolderPicker con FolderPicker nativo");
            }
#endif

            return string.Empty;
        }

        public async Task<string> SelectFileAsync(string filter = "Archivos de backup|*.tar")
        {
            try
            {
                // El selector se limita a archivos .tar
                string selectedPath = await TrySelectFileWithFilePicker();
                if (!string.IsNullOrEmpty(selectedPath))
                {
                    return selectedPath;
                }

                // Si falla, fallback con input manual
                return await ShowManualInputDialogAsync("Seleccionar Archivo",
                    "El selector de archivos no está disponible. Ingrese la ruta completa del archivo .tar:");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error en SelectFileAsync");
                return string.Empty;
            }
        }

        private async Task<string> TrySelectFileWithFilePicker()
        {
            try
            {
                var fileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.WinUI, new[] { ".tar" } },
                    { DevicePlatform.macOS, new[] { ".tar" } },
                    { DevicePlatform.Android, new[] { "application/x-tar" } },
                    { DevicePlatform.iOS, new[] { "public.tar-archive" } }
                });

                var result = await FilePicker.Default.PickAsync(new PickOptions
                {
                    PickerTitle = "Seleccionar archivo de backup (.tar)",
                    FileTypes = fileTypes
                });

                return result?.FullPath ?? string.Empty;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error en TrySelectFileWithFilePicker");
                return string.Empty;
            }
        }

        public async Task<string> ShowManualInputDialogAsync(string title, string message)
        {
            try
            {
                var parameters = new DialogParameters
                {
                    { "Title", title },
                    { "Message", message },
                    { "DefaultValue", "" }
                };

                var options = new DialogOptions
                {
                    CloseButton = true,
                    MaxWidth = MaxWidth.Medium
                };

                var dialog = await _dialogService.ShowAsync<Syrilix.ERP.Desk.Components.Pages.SystemConfig.BackupRestore.ManualInputDialog>(title, parameters, options);
                var result = await dialog.Result;

                if (result != null && !result.Canceled)
                {
                    if (result.Data is string input)
                    {
                        return input;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error en ShowManualInputDialogAsync");
            }

            return string.Empty;
        }

        public async Task<string> GetDefaultBackupDirectoryAsync()
        {
            try
            {
                // Carpeta visible en Documentos: PC\Documentos\Backups\SyrilixDB
                var backupsFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                    "Backups", "SyrilixDB");

                if (!Directory.Exists(backupsFolder))
                {
                    Directory.CreateDirectory(backupsFolder);
                }

                return backupsFolder;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error en GetDefaultBackupDirectoryAsync");
                return FileSystem.AppDataDirectory;
            }
        }
    }
}
