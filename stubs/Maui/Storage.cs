// Stands in for .NET MAUI Essentials (Microsoft.Maui.Storage), which can't run here: its portable
// build throws NotImplementedInReferenceAssemblyException on every call. Only the members the
// numbered folders call. Preferences and secure values are kept in files under the app-data folder
// (LocalApplicationData/Syrilix); FilePicker finds nothing to pick, so the callers' manual-input
// fallback runs.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.Devices;

namespace Microsoft.Maui.Storage;

/// <summary>
/// Every Get and Set reads the whole JSON map from its file, and every Set rewrites it, under one
/// lock per store; preference values are kept as invariant-culture text and converted back to the
/// requested type.
/// </summary>
public static class FileSystem
{
    public static string AppDataDirectory => Ensure(Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Syrilix"));

    public static string CacheDirectory => Ensure(Path.Combine(AppDataDirectory, "Cache"));

    private static string Ensure(string path)
    {
        Directory.CreateDirectory(path);
        return path;
    }
}

/// <summary>A string-to-string map kept as JSON in one file of the app-data folder.</summary>
internal sealed class FileStore(string fileName)
{
    private readonly object _gate = new();

    private string FilePath => Path.Combine(FileSystem.AppDataDirectory, fileName);

    public string? Get(string key)
    {
        lock (_gate)
        {
            return Load().TryGetValue(key, out var value) ? value : null;
        }
    }

    public void Set(string key, string? value)
    {
        lock (_gate)
        {
            var map = Load();
            if (value is null) map.Remove(key); else map[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(map));
            if (!OperatingSystem.IsWindows())
            {
                File.SetUnixFileMode(FilePath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            }
        }
    }

    private Dictionary<string, string> Load()
    {
        if (!File.Exists(FilePath)) return new Dictionary<string, string>();
        try
        {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }
        catch (JsonException)
        {
            return new Dictionary<string, string>();
        }
    }
}

public interface IPreferences
{
    T Get<T>(string key, T defaultValue);
    void Set<T>(string key, T value);
    void Remove(string key);
}

public static class Preferences
{
    public static IPreferences Default { get; } = new FilePreferences();

    private sealed class FilePreferences : IPreferences
    {
        private readonly FileStore _store = new("preferences.json");

        public T Get<T>(string key, T defaultValue)
        {
            var text = _store.Get(key);
            if (text is null) return defaultValue;
            try
            {
                return (T)Convert.ChangeType(text, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException)
            {
                return defaultValue;
            }
        }

        public void Set<T>(string key, T value) =>
            _store.Set(key, value is null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));

        public void Remove(string key) => _store.Set(key, null);
    }
}

public interface ISecureStorage
{
    Task<string?> GetAsync(string key);
    Task SetAsync(string key, string value);
    bool Remove(string key);
}

public static class SecureStorage
{
    public static ISecureStorage Default { get; } = new FileSecureStorage();

    public static Task<string?> GetAsync(string key) => Default.GetAsync(key);

    public static Task SetAsync(string key, string value) => Default.SetAsync(key, value);

    public static bool Remove(string key) => Default.Remove(key);

    /// <summary>Kept in a file only the user can read (mode 600).</summary>
    private sealed class FileSecureStorage : ISecureStorage
    {
        /// <summary>
        /// The values sit in this file as plain JSON text, unlike MAUI, which encrypts them with
        /// the platform's key store; on Windows no file mode is set either.
        /// </summary>
        private readonly FileStore _store = new("secure_storage.json");

        public Task<string?> GetAsync(string key) => Task.FromResult(_store.Get(key));

        public Task SetAsync(string key, string value)
        {
            ArgumentNullException.ThrowIfNull(value);
            _store.Set(key, value);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var had = _store.Get(key) is not null;
            _store.Set(key, null);
            return had;
        }
    }
}

public class ReadOnlyFile(string fullPath)
{
    public string FullPath { get; } = fullPath;
}

public class FileResult(string fullPath)
{
    public string FullPath { get; } = fullPath;
}

public class FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes)
{
}

public class PickOptions
{
    public string? PickerTitle { get; set; }
    public FilePickerFileType? FileTypes { get; set; }
}

public interface IFilePicker
{
    Task<FileResult?> PickAsync(PickOptions? options = null);
}

public static class FilePicker
{
    public static IFilePicker Default { get; } = new NoFilePicker();

    /// <summary>No picker window here: nothing is picked.</summary>
    private sealed class NoFilePicker : IFilePicker
    {
        public Task<FileResult?> PickAsync(PickOptions? options = null) => Task.FromResult<FileResult?>(null);
    }
}
