using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Npgsql;
using Syrilix.Shared.Caching;
using Syrilix.Shared.DbDeploy;
using Syrilix.Shared.Email;
using Syrilix.Shared.Hosting;
using Syrilix.Shared.Models.Tenancy;
using Syrilix.Shared.Security;
using Syrilix.Shared.Utils.ReleaseNotes;

namespace Syrilix.Tests;

/// <summary>The 014 backend helpers against real servers on this machine: PostgreSQL, an SMTP listener, a Kestrel pipeline.</summary>
public class BackendServerTests
{
    /// <summary>A database and a Scripts-Test folder of the test's own, dropped and deleted at the end.</summary>
    private sealed class DeployCase : TestDatabase
    {
        /// <summary>
        /// A GUID-named parent keeps each case's scripts apart from every other run; Folder is its
        /// "Scripts-Test" child, and DisposeAsync deletes the parent.
        /// </summary>
        public string Folder { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "syrilix-" + Guid.NewGuid().ToString("N"), "Scripts-Test")).FullName;

        /// <summary>
        /// A constructor cannot await, so the database is created here before the case is handed
        /// out.
        /// </summary>
        public static async Task<DeployCase> CreateAsync()
        {
            var c = new DeployCase();
            await c.CreateDatabaseAsync();
            return c;
        }

        /// <summary>
        /// Returns the case so scripts can be chained. Writing order does not matter: the first
        /// test writes 002 before 001 and still expects 001 to be applied first.
        /// </summary>
        public DeployCase Script(string name, string sql) { File.WriteAllText(Path.Combine(Folder, name), sql); return this; }

        /// <summary>
        /// The factory lets one attempt point at another server while the scripts and the target
        /// database stay the same.
        /// </summary>
        public Task DeployAsync(Func<System.Data.Common.DbConnection>? factory = null) => PostgresDbDeployEngine.ExecuteModuleDeployAsync(
            "Test", Folder, factory ?? (() => new NpgsqlConnection(ConnectionString)), NullLogger.Instance);

        /// <summary>
        /// The base disposal runs first and the folder goes second, so a failure deleting files
        /// cannot leave the database behind.
        /// </summary>
        public override async ValueTask DisposeAsync()
        {
            await base.DisposeAsync();
            Directory.Delete(Path.GetDirectoryName(Folder)!, recursive: true);
        }
    }

    /// <summary>
    /// Ordering by Id gives the order in which the engine recorded successful scripts.
    /// </summary>
    private const string SuccessfulScripts = "SELECT \"ScriptName\" FROM public.\"DbDeployScript\" WHERE \"Success\" ORDER BY \"Id\"";

    [Fact]
    public async Task DbDeploy_AppliesEachScriptOnceInOrder()
    {
        await using var c = (await DeployCase.CreateAsync())
            .Script("002_insert.sql", "INSERT INTO public.cliente (nombre) VALUES ('Ana');")
            .Script("001_create.sql", "CREATE TABLE public.cliente (id SERIAL PRIMARY KEY, nombre TEXT NOT NULL);");

        await c.DeployAsync();
        // The second run must apply nothing. A rerun of 001 would fail because the table exists,
        // and a rerun of 002 would insert a second "Ana".
        await c.DeployAsync();

        // Recorded names carry the module prefix "Test/".
        Assert.Equal(["Test/001_create.sql", "Test/002_insert.sql"], await c.RowsAsync(SuccessfulScripts));
        Assert.Equal(["Ana"], await c.RowsAsync("SELECT nombre FROM public.cliente"));
    }

    [Fact]
    public async Task DbDeploy_FailingScriptStopsTheRunAndIsNotRecorded()
    {
        await using var c = (await DeployCase.CreateAsync())
            .Script("001_ok.sql", "CREATE TABLE public.a (id INT);")
            .Script("002_bad.sql", "SELEC 1;")
            .Script("003_after.sql", "CREATE TABLE public.c (id INT);");

        // The syntax error in 002 surfaces as the PostgreSQL exception itself.
        await Assert.ThrowsAsync<PostgresException>(() => c.DeployAsync());

        // 001 stays recorded, 002 is not recorded as a success, and 003 is never attempted.
        Assert.Equal(["Test/001_ok.sql"], await c.RowsAsync(SuccessfulScripts));
        // to_regclass gives NULL for a relation that does not exist. The single empty value means
        // public.c was never created.
        Assert.Equal([""], await c.RowsAsync("SELECT to_regclass('public.c')::text"));
    }

    /// <summary>A loopback port that accepts and hangs up at once, like a PostgreSQL not yet accepting connections.</summary>
    private static TcpListener HangUpListener()
    {
        // Port 0 lets the OS pick a free port; the test reads it back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Each connection is accepted and dropped at once. The TCP connect succeeds but the
        // PostgreSQL handshake fails, much like a server that is still starting.
        _ = Task.Run(async () =>
        {
            // The loop only ends when Stop makes the pending accept throw, and the catch keeps
            // that from faulting the unobserved task.
            try { while (true) (await listener.AcceptTcpClientAsync()).Dispose(); }
            catch (Exception) { /* listener stopped */ }
        });
        return listener;
    }

    [Fact]
    public async Task StartupRunner_RetriesWhilePostgresIsNotAccepting()
    {
        await using var c = (await DeployCase.CreateAsync()).Script("001_create.sql", "CREATE TABLE public.t (id INT);");
        var down = HangUpListener();
        // Pooling=false makes every attempt open a new socket instead of reusing a pooled one. The
        // password is never checked because the server hangs up before authentication.
        var notYet = $"Host=127.0.0.1;Port={((IPEndPoint)down.LocalEndpoint).Port};Username=postgres;Password=x;Pooling=false;Timeout=5";
        var attempts = 0;

        bool deployed;
        try
        {
            // Two delays allow three attempts in total. Deferred background retry is off, so the
            // result is settled within this call.
            deployed = await DbDeployStartupRunner.ExecuteWithStartupRetryAsync(
                new ServiceCollection().AddLogging().BuildServiceProvider(), "Test",
                (_, _) => ++attempts < 3 ? c.DeployAsync(() => new NpgsqlConnection(notYet)) : c.DeployAsync(),
                retryDelays: [TimeSpan.FromMilliseconds(10), TimeSpan.FromMilliseconds(10)],
                enableDeferredBackgroundRetry: false, deferredRetryInterval: null);
        }
        finally { down.Stop(); }

        Assert.True(deployed);
        // 3 = the first attempt plus one retry per delay.
        Assert.Equal(3, attempts);
        Assert.Equal(["Test/001_create.sql"], await c.RowsAsync(SuccessfulScripts));
    }

    [Fact]
    public async Task StartupRunner_GivesUpAtOnceOnANonTransientError()
    {
        await using var c = (await DeployCase.CreateAsync()).Script("001_bad.sql", "SELEC 1;");
        var attempts = 0;

        // Syntax error 42601 is not transient, so the runner rethrows after one attempt even
        // though a retry delay and deferred retry are configured.
        var ex = await Assert.ThrowsAsync<PostgresException>(() => DbDeployStartupRunner.ExecuteWithStartupRetryAsync(
            new ServiceCollection().BuildServiceProvider(), "Test", (_, _) => { attempts++; return c.DeployAsync(); },
            retryDelays: [TimeSpan.FromMilliseconds(10)], enableDeferredBackgroundRetry: true, deferredRetryInterval: TimeSpan.FromMilliseconds(10)));

        Assert.Equal("42601", ex.SqlState);
        Assert.Equal(1, attempts);
    }

    [Fact]
    public void Email_ResolveSystemSmtp_ReadsSmtpWithLegacyFallback()
    {
        // The padded Host checks trimming. User and Password exist only under "Resend:", which
        // checks the fallback prefix.
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Smtp:Host"] = " smtp.empresa.example ",
            ["Smtp:Port"] = "2525",
            ["Resend:User"] = "avisos@empresa.example",
            ["Resend:Password"] = "secreto",
            ["Smtp:EnableSsl"] = "false"
        }).Build();

        // Smtp values come first, and missing ones are read from the fallback section. With no
        // sender configured, FromEmail comes from User and FromName from the argument.
        var s = SmartEmailDispatcher.ResolveSystemSmtp(config, "Syrilix ERP", fallbackSectionPrefix: "Resend");

        Assert.Equal(new SmtpSettingsDto
        {
            Enabled = true, Host = "smtp.empresa.example", Port = 2525, User = "avisos@empresa.example", Password = "secreto",
            EnableSsl = false, FromEmail = "avisos@empresa.example", FromName = "Syrilix ERP"
        }, s);
    }

    [Fact]
    public void Email_NormalizeFromEmail_FallsBackToUserThenDefault()
    {
        Assert.Equal("ventas@empresa.example", SmartEmailDispatcher.NormalizeFromEmail(" ventas@empresa.example ", "u@x.example"));
        // "ventas" is not an address, so the user is used instead.
        Assert.Equal("u@x.example", SmartEmailDispatcher.NormalizeFromEmail("ventas", "u@x.example"));
        // Neither value is an address, so the fixed default is returned.
        Assert.Equal("no-reply@mailer.example", SmartEmailDispatcher.NormalizeFromEmail(null, "usuario"));
    }

    [Fact]
    public void Email_IsResend_ByHostOrToken()
    {
        Assert.True(SmartEmailDispatcher.IsResend("smtp.resend.com", "clave"));
        // A password starting with "re_" after trimming marks Resend whatever the host.
        Assert.True(SmartEmailDispatcher.IsResend("smtp.empresa.example", " re_123"));
        Assert.False(SmartEmailDispatcher.IsResend("smtp.empresa.example", "clave"));
        // The Resend host alone is not enough without a password.
        Assert.False(SmartEmailDispatcher.IsResend("smtp.resend.com", null));
    }

    /// <summary>A one-message SMTP server on 127.0.0.1:0; the task yields the DATA it received.</summary>
    private static (int Port, Task<string> Data) SmtpListener()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Serve starts running when called, so the accept is already pending before SmtpListener
        // returns the port.
        async Task<string> Serve()
        {
            try
            {
                using var client = await listener.AcceptTcpClientAsync();
                using var stream = client.GetStream();
                using var reader = new StreamReader(stream, Encoding.ASCII);
                // SMTP replies end in CR LF. AutoFlush sends each reply before the next read, or
                // client and server would wait on each other.
                using var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                await writer.WriteLineAsync("220 localhost ESMTP");
                var data = new StringBuilder();
                while (await reader.ReadLineAsync() is { } line)
                {
                    // Verbs are upper-cased because SMTP verbs are case-insensitive.
                    var verb = line.Split(' ')[0].ToUpperInvariant();
                    if (verb == "DATA")
                    {
                        await writer.WriteLineAsync("354 End data with <CR><LF>.<CR><LF>");
                        while (await reader.ReadLineAsync() is { } d && d != ".") data.AppendLine(d);
                        await writer.WriteLineAsync("250 OK");
                    }
                    else if (verb == "QUIT") { await writer.WriteLineAsync("221 Bye"); break; }
                    else await writer.WriteLineAsync(verb is "EHLO" or "HELO" ? "250 localhost" : "250 OK");
                }
                // Reached on QUIT or when the client closes the connection.
                return data.ToString();
            }
            finally { listener.Stop(); }
        }
        return (((IPEndPoint)listener.LocalEndpoint).Port, Serve());
    }

    [Fact]
    public async Task Email_SendAsync_DeliversOverSmtpWithAttachment()
    {
        var (port, received) = SmtpListener();
        var settings = new SmtpSettingsDto { Host = "127.0.0.1", Port = port, EnableSsl = false, FromEmail = "ventas@empresa.example", FromName = "Ventas" };
        // 16 bytes encode to 24 base64 characters. That fits on one encoded line, so Contains
        // finds it even if the body is wrapped.
        var pdf = Encoding.ASCII.GetBytes("%PDF-1.4 factura");

        // The subject contains CR LF. The assertion expects the line break removed and the
        // following space kept: "Factura 0001".
        await SmartEmailDispatcher.SendAsync(settings, "cliente@empresa.example", "Factura\r\n 0001", "<p>Adjunta</p>",
            attachments: [new EmailAttachmentDto("factura.pdf", pdf)]);

        // The timeout makes a hung send fail the test instead of blocking it.
        var data = await received.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Contains("To: cliente@empresa.example", data);
        Assert.Contains("Subject: Factura 0001", data);
        Assert.Contains("<ventas@empresa.example>", data);
        Assert.Contains("factura.pdf", data);
        Assert.Contains(Convert.ToBase64String(pdf), data);
    }

    private sealed class CapturingHandler : HttpMessageHandler
    {
        public HttpRequestMessage? Request;
        public string? Body;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            Request = request;
            // The body is read here, while the request content is still available to the handler.
            Body = await request.Content!.ReadAsStringAsync(ct);
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{\"id\":\"1\"}") };
        }
    }

    [Fact]
    public async Task Email_SendAsync_ResendTokenGoesToTheGivenHttpClient()
    {
        var handler = new CapturingHandler();
        // The host is not Resend's. Only the "re_" password sends this message to the HTTP API.
        var settings = new SmtpSettingsDto { Host = "127.0.0.1", Password = "re_token", FromEmail = "ventas@empresa.example", FromName = "Ventas" };

        await SmartEmailDispatcher.SendAsync(settings, "cliente@empresa.example", "Factura", "<p>Adjunta</p>",
            httpClient: new HttpClient(handler), attachments: [new EmailAttachmentDto("factura.pdf", [1, 2, 3])]);

        Assert.Equal("https://api.resend.com/emails", handler.Request!.RequestUri!.ToString());
        Assert.Equal("Bearer re_token", handler.Request.Headers.Authorization!.ToString());
        var json = JsonDocument.Parse(handler.Body!).RootElement;
        Assert.Equal("Ventas <ventas@empresa.example>", json.GetProperty("from").GetString());
        Assert.Equal("cliente@empresa.example", json.GetProperty("to")[0].GetString());
        Assert.Equal("<p>Adjunta</p>", json.GetProperty("html").GetString());
        // The bytes 1, 2, 3 encode to "AQID".
        Assert.Equal("AQID", json.GetProperty("attachments")[0].GetProperty("content").GetString());
    }

    private sealed class Tenant(Guid id) : IClientTenantProvider
    {
        public Guid GetTenantId() => id;
    }

    public record Precio(string Codigo, decimal Valor);

    [Fact]
    public async Task TenantCache_PrefixesKeysWithTheTenant()
    {
        // Both tenants share one store, so isolation can only come from the key prefix.
        var store = new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions()));
        Guid a = Guid.NewGuid(), b = Guid.NewGuid();
        var cacheA = new SharedTenantCacheService(store, NullLogger<SharedTenantCacheService>.Instance, new Tenant(a));
        var cacheB = new SharedTenantCacheService(store, NullLogger<SharedTenantCacheService>.Instance, new Tenant(b));

        await cacheA.SetAsync("precio:1", new Precio("P1", 10.5m));
        // The "global:" key is shared: tenant B reads it below without a prefix.
        await cacheA.SetAsync("global:moneda", "ARS");

        Assert.Equal(new Precio("P1", 10.5m), await cacheA.GetAsync<Precio>("precio:1"));
        Assert.Null(await cacheB.GetAsync<Precio>("precio:1"));
        // Tenant keys take the form "{tenant id, 32 hex digits}:{key}".
        Assert.NotNull(await store.GetStringAsync($"{a:N}:precio:1"));
        Assert.Equal("ARS", await cacheB.GetAsync<string>("global:moneda"));
    }

    private sealed class FailingCache : IDistributedCache
    {
        public int Calls;
        /// <summary>
        /// Interlocked keeps the count exact if the service calls in concurrently.
        /// </summary>
        private Exception Fail() { Interlocked.Increment(ref Calls); return new IOException("cache caído"); }
        public byte[]? Get(string key) => throw Fail();
        public Task<byte[]?> GetAsync(string key, CancellationToken token = default) => throw Fail();
        public void Set(string key, byte[] value, DistributedCacheEntryOptions options) => throw Fail();
        public Task SetAsync(string key, byte[] value, DistributedCacheEntryOptions options, CancellationToken token = default) => throw Fail();
        public void Refresh(string key) => throw Fail();
        public Task RefreshAsync(string key, CancellationToken token = default) => throw Fail();
        public void Remove(string key) => throw Fail();
        public Task RemoveAsync(string key, CancellationToken token = default) => throw Fail();
    }

    [Fact]
    public async Task TenantCache_FailingCacheOpensTheCircuit()
    {
        var failing = new FailingCache();
        var cache = new SharedTenantCacheService(failing, NullLogger<SharedTenantCacheService>.Instance, new Tenant(Guid.NewGuid()));

        // The failure is swallowed and the read gives null. From then on the service skips the
        // store.
        Assert.Null(await cache.GetAsync<Precio>("precio:1"));
        await cache.SetAsync("precio:1", new Precio("P1", 1m));
        await cache.RemoveAsync("precio:1");

        // Only the first Get reaches the store. Set and Remove are skipped while the circuit is
        // open.
        Assert.Equal(1, failing.Calls);
    }

    [Fact]
    public void ReleaseNotes_GetNotesByVersionAndApp()
    {
        // The "+abc123" build suffix is ignored when the version is matched.
        Assert.StartsWith("Seguridad y Aislamiento Reforzados", ReleaseNotesRegistry.GetNotes("10.26.1121.1+abc123", "ERP")[0]);
        // With no app given, the Community notes are returned.
        Assert.Equal(ReleaseNotesRegistry.GetNotes("10.26.1010.5"), ReleaseNotesRegistry.GetNotes("10.26.1010.5", "Community"));
        Assert.Equal("Actualización operativa de Syrilix ERP.", ReleaseNotesRegistry.GetNotes("10.26.1010.5", "ERP")[0]);
    }

    [Fact]
    public void SecurityHeaders_AddMissingKeepExisting()
    {
        // A value that is already set must survive; only missing headers are added.
        var headers = new HeaderDictionary { ["X-Frame-Options"] = "DENY" };

        SecurityHeaderDefaults.ApplyTo(headers);

        Assert.Equal("DENY", headers["X-Frame-Options"]);
        Assert.Equal("nosniff", headers["X-Content-Type-Options"]);
        Assert.Equal("strict-origin-when-cross-origin", headers["Referrer-Policy"]);
    }

    [Fact]
    public async Task ApiKeyAuthorize_MarksTheEndpointThePipelineGuards()
    {
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets Kestrel pick a free port. app.Urls holds the bound address after StartAsync.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        await using var app = builder.Build();
        // The attribute is a marker: the backend's middleware reads it from the endpoint and checks the key.
        app.Use(async (ctx, next) =>
        {
            // Minimal hosting puts routing ahead of this middleware, so the endpoint is already
            // chosen here. A missing header compares as unequal to "clave".
            if (ctx.GetEndpoint()?.Metadata.GetMetadata<ApiKeyAuthorizeAttribute>() is not null && ctx.Request.Headers["X-Api-Key"] != "clave")
                ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
            else
                await next(ctx);
        });
        app.MapGet("/privado", [ApiKeyAuthorize] () => "ok");
        await app.StartAsync();
        // No proxy, so system proxy settings cannot intercept loopback calls.
        using var http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { BaseAddress = new Uri(app.Urls.First()) };

        Assert.Equal(HttpStatusCode.Unauthorized, (await http.GetAsync("/privado")).StatusCode);
        using var withKey = new HttpRequestMessage(HttpMethod.Get, "/privado") { Headers = { { "X-Api-Key", "clave" } } };
        Assert.Equal("ok", await (await http.SendAsync(withKey)).Content.ReadAsStringAsync());
        await app.StopAsync();
    }
}

/// <summary>
/// Console.Out is shared by the whole process, so this collection never runs in parallel with
/// others.
/// </summary>
[CollectionDefinition(nameof(BackendServerConsoleTests), DisableParallelization = true)]
public class BackendServerConsoleTests
{
    /// <summary>Console.Out is process-wide: this test runs alone.</summary>
    [Collection(nameof(BackendServerConsoleTests))]
    public class Banner
    {
        [Fact]
        public void ServiceStartupBanner_PrintsServiceVersionAndEnvironment()
        {
            // The previous writer is restored in finally, so a throwing Print cannot leave later
            // output captured.
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // " Staging " is expected back trimmed and lower-cased, as "staging".
            try { ServiceStartupBanner.Print("Syrilix ERP API", typeof(ServiceStartupBanner).Assembly, " Staging ", isApi: false); }
            finally { Console.SetOut(previous); }

            var lines = output.ToString().Split(Environment.NewLine);
            Assert.Equal("Starting Syrilix ERP API", lines[1]);
            Assert.Equal("v1.0.0 (version de la App)", lines[3]);
            Assert.Equal("staging (entorno)", lines[4]);
        }
    }
}
