using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Syrilix.ERP.Client.Services;
using Syrilix.Stub;

namespace Syrilix.Tests;

/// <summary>The API stand-in (both backends) on free loopback ports, one per test class.</summary>
public sealed class ApiStandIn : IAsyncLifetime
{
    /// <summary>The services' app-data files (LiteDB, preferences) go to a temp folder, not the real home.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseTempAppData()
    {
        if (!(Environment.GetEnvironmentVariable("XDG_DATA_HOME") ?? "").StartsWith(Path.GetTempPath(), StringComparison.Ordinal))
        {
            var dir = Directory.CreateTempSubdirectory("syrilix-tests-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { Directory.Delete(dir, true); } catch (IOException) { } };
        }
    }

    public StubHost Host { get; private set; } = null!;

    /// <summary>ApiSettings:ErpApiUrl as the desk's appsettings gives it (the services' paths sit under api/).</summary>
    public string ErpApiUrl => Host.ErpUrl + "api/";

    public string AdminApiUrl => Host.AdminUrl;

    public async Task InitializeAsync() =>
        Host = await StubHost.StartAsync(["--Stub:ErpUrl=http://127.0.0.1:0", "--Stub:AdminUrl=http://127.0.0.1:0"]);

    public async Task DisposeAsync() => await Host.DisposeAsync();

    /// <summary>A loopback address nothing listens on: the API is down.</summary>
    public static string DeadUrl(string path = "")
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return $"http://127.0.0.1:{port}/{path}";
    }

    public static string Unique(string prefix) => $"{prefix} {Guid.NewGuid():N}"[..(prefix.Length + 9)];
}

/// <summary>
/// The secure store kept in memory: the device's SecureStorage is one file per machine, which parallel test
/// classes logging in at once would share (refresh token, impersonation keys).
/// </summary>
public sealed class MemorySecureStorage : ISecureStorageService
{
    private readonly ConcurrentDictionary<string, string> _values = new();
    public Task SetAsync(string key, string value) { _values[key] = value; return Task.CompletedTask; }
    public Task<string?> GetAsync(string key) => Task.FromResult(_values.TryGetValue(key, out var v) ? v : null);
    public Task RemoveAsync(string key) { _values.TryRemove(key, out _); return Task.CompletedTask; }
}

/// <summary>
/// A server that answers each request as the test says, for the answers the stand-in never gives (the legacy sync cloud,
/// an error page without a body); the paths it was asked are kept.
/// </summary>
public sealed class AnsweringHandler(Func<HttpRequestMessage, HttpResponseMessage> answer) : HttpMessageHandler
{
    public ConcurrentQueue<string> Paths { get; } = new();

    public HttpClient Client() => new(this) { BaseAddress = new Uri("http://127.0.0.1/api/") };

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Paths.Enqueue(request.RequestUri!.AbsolutePath);
        return Task.FromResult(answer(request));
    }

    public static HttpResponseMessage Json(string envelope) =>
        new(HttpStatusCode.OK) { Content = new StringContent(envelope, System.Text.Encoding.UTF8, "application/json") };
}
