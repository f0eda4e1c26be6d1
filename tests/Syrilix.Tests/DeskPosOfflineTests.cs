using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.Stub;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskCatalogPages.DeskCatalogPagesTests;

namespace Syrilix.Tests.DeskPosOffline;

/// <summary>
/// The point of sale's offline path, with a stand-in of its own that the test stops and starts again on the same ports.
/// In ErpClientBLocalTests' collection: both send the pending sales of the one LiteDB file.
/// </summary>
[Collection("LiteDB pending sales")]
public class DeskPosOfflineTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Sales_made_while_the_api_is_down_are_kept_on_this_pc_then_synced_and_listed()
    {
        // The same arguments are given when the host starts again, so it listens at the addresses
        // the desk was already using.
        string[] ports = [$"--Stub:ErpUrl={ApiStandIn.DeadUrl()}", $"--Stub:AdminUrl={ApiStandIn.DeadUrl()}"];
        var api = await StubHost.StartAsync(ports);
        await using var ctx = DeskShellTests.NewContext(api);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var name = ApiStandIn.Unique("Yerba");
        // This is 13 digits in all: "77" followed by 11 random ones. It is random so that the
        // local catalogue lookup finds only this product.
        var barcode = "77" + Random.Shared.NextInt64(10_000_000_000, 99_999_999_999);
        Assert.True((await ctx.Services.GetRequiredService<IProductService>().CreateProductAsync(new SaveProductRequest { Name = name, Barcode = barcode, Price = 1000m, Active = true })).Status);
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/pos");
        var routes = ctx.Render<Routes>();
        var local = ctx.Services.GetRequiredService<ILocalPersistenceService>();
        // WaitForAssertion takes a synchronous check, so the lookup is awaited by blocking.
        routes.WaitForAssertion(() => Assert.NotNull(local.GetProductByBarcodeAsync(barcode).GetAwaiter().GetResult()), Wait); // the catalogue sync on opening
        void Scan()
        {
            Do(routes, () => routes.Find(".pos-code input").Input(barcode));
            Do(routes, () => routes.Find(".pos-code input").KeyDown(new KeyboardEventArgs { Key = "Enter" }));
            // Once the scan is resolved, the product's name fills one of the inputs.
            routes.WaitForAssertion(() => Assert.Contains(name, routes.FindAll("input").Select(i => i.GetAttribute("value"))), Wait);
            Do(routes, () => routes.Find("button.pos-add").Click());
        }
        // Each charge should add exactly one pending sale holding this product, so the local count
        // must match this counter.
        var kept = 0;
        void Charge()
        {
            Do(routes, () => routes.Find("button.pos-charge").Click());
            kept++;
            routes.WaitForAssertion(() =>
            {
                Assert.Contains(ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message.Contains("se guardó en este equipo"));
                // The count is limited to sales holding this product, because the LiteDB file is
                // shared with another test class.
                Assert.Equal(kept, local.GetPendingSalesAsync().GetAwaiter().GetResult().Count(p => p.SaleProducts.Any(i => i.Description == name)));
                // After a charge the item list is empty again.
                Assert.Contains("Ingrese un código", routes.Find(".pos-items").TextContent);
            }, Wait);
            // A sale kept on this PC produces no receipt.
            Assert.DoesNotContain("Comprobante Generado", routes.Markup);
        }

        Scan();
        await api.DisposeAsync(); // down before the poll notices: SaleService keeps the sale on this PC
        Charge();
        await ctx.Services.GetRequiredService<IConnectivityStatusService>().CheckStatusAsync(); // a poll tick: offline, the product comes from the local catalogue
        Scan();
        Charge();

        // The host restarts with the old state, so the product and client made earlier still
        // exist.
        await using var back = await StubHost.StartAsync(ports, api.State);
        await ctx.Services.GetRequiredService<IConnectivityStatusService>().CheckStatusAsync();
        await ctx.Services.GetRequiredService<PosOfflineService>().SyncPendingSalesAsync(); // the sync worker's tick
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/reprint");
        // The rows come back in no fixed order, so only the last eight characters (the number) are
        // kept and then sorted.
        routes.WaitForAssertion(() => Assert.Equal(["00000001", "00000002"], // Factura {the point of sale this PC last had}-{number}
            routes.FindAll("tr.mud-table-row td").Select(td => td.TextContent.Trim()).Where(t => t.StartsWith("Factura 0")).Select(t => t[^8..]).Order()), Wait);
    }
}
