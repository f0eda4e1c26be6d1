// Stands in for .NET MAUI Essentials (Microsoft.Maui.ApplicationModel), which can't run here: its
// portable build throws NotImplementedInReferenceAssemblyException on every call. Only the members
// the numbered folders call. There is no UI thread of MAUI here, so MainThread runs the call where it
// is; the Launcher opens nothing and reports that nothing was opened.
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
    public static ILauncher Default { get; } = new NoLauncher();

    private sealed class NoLauncher : ILauncher
    {
        public Task<bool> OpenAsync(Uri uri) => Task.FromResult(false);

        public Task<bool> OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);
    }
}
