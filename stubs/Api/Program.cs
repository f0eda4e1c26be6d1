// Stand-in for the Syrilix ERP API and the Syrilix Admin API, which this repository doesn't hold.
// One process, two loopback listeners taken from appsettings.json (Stub:ErpUrl, Stub:AdminUrl), both
// overridable on the command line (--Stub:ErpUrl=http://127.0.0.1:0 picks a free port). Every answer is the
// envelope the client services read: { status, message, data, error { errorCode, errorMessage }, errorCode }.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace Syrilix.Stub;

public static class Program
{
    public static async Task Main(string[] args)
    {
        await using var host = await StubHost.StartAsync(args);
        Console.WriteLine($"Syrilix ERP API (stand-in):   {host.ErpUrl}");
        Console.WriteLine($"Syrilix Admin API (stand-in): {host.AdminUrl}");
        await host.WaitForShutdownAsync();
    }
}

/// <summary>Both stand-in backends, sharing accounts and files; each keeps its own documents.</summary>
public sealed class StubHost : IAsyncDisposable
{
    private readonly WebApplication _erp, _admin;

    private StubHost(WebApplication erp, WebApplication admin, StubState state)
    {
        _erp = erp;
        _admin = admin;
        State = state;
        ErpUrl = AddressOf(erp);
        AdminUrl = AddressOf(admin);
    }

    public string ErpUrl { get; }
    public string AdminUrl { get; }
    public StubState State { get; }

    /// <summary>Starts both backends; with the state of a stopped host, they answer from what it held (a restart).</summary>
    public static async Task<StubHost> StartAsync(string[] args, StubState? state = null)
    {
        var erp = Build(args, "Stub:ErpUrl", "http://127.0.0.1:5180");
        var admin = Build(args, "Stub:AdminUrl", "http://127.0.0.1:5181");
        state ??= new StubState(erp.Configuration);
        state.ImportProgress = Import.MapHub(erp);
        erp.Run(ctx => Api.HandleAsync(ctx, state, Backend.Erp));
        admin.Run(ctx => Api.HandleAsync(ctx, state, Backend.Admin));
        await erp.StartAsync();
        await admin.StartAsync();
        return new StubHost(erp, admin, state);
    }

    public async Task WaitForShutdownAsync()
    {
        await Task.WhenAny(_erp.WaitForShutdownAsync(), _admin.WaitForShutdownAsync());
    }

    public async ValueTask DisposeAsync()
    {
        await _erp.StopAsync();
        await _admin.StopAsync();
        await _erp.DisposeAsync();
        await _admin.DisposeAsync();
    }

    private static WebApplication Build(string[] args, string urlKey, string fallback)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory
        });
        builder.WebHost.UseUrls(builder.Configuration[urlKey] ?? fallback);
        builder.Services.AddSignalR();
        return builder.Build();
    }

    private static string AddressOf(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().TrimEnd('/') + "/";
}
