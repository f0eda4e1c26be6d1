// Stands in for .NET MAUI Essentials (Microsoft.Maui.ApplicationModel), which can't run here: its
// portable build throws NotImplementedInReferenceAssemblyException on every call. Only the members
// the numbered folders call. There is no UI thread of MAUI here, so MainThread runs the call where it
// is; the Launcher hands the file or address to the desktop's default application (the shell's open: xdg-open
// on Linux), as MAUI does on Windows, and answers whether it could.
using System.Diagnostics;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel;

public static class MainThread
{
    public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => funcTask();
}

public class OpenFileRequest
{
    public ReadOnlyFile? File { get; set; }
}

public interface ILauncher
{
    Task<bool> OpenAsync(Uri uri);
    Task<bool> OpenAsync(string uri);
    Task<bool> OpenAsync(OpenFileRequest request);
}

public static class Launcher
{
    public static ILauncher Default { get; } = new DesktopLauncher();

    private sealed class DesktopLauncher : ILauncher
    {
        public Task<bool> OpenAsync(Uri uri) => Open(uri.IsFile ? uri.LocalPath : uri.AbsoluteUri);

        public Task<bool> OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public Task<bool> OpenAsync(OpenFileRequest request) => request.File is null ? Task.FromResult(false) : Open(request.File.FullPath);

        // The opener hands the target over and exits, 0 when it could; one still running after a while is showing it.
        private static Task<bool> Open(string target) => Task.Run(() =>
        {
            try
            {
                using var opener = Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
                return opener is null || !opener.WaitForExit(TimeSpan.FromSeconds(10)) || opener.ExitCode == 0;
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return false; // no opener on this desktop
            }
        });
    }
}
