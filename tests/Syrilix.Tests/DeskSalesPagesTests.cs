/*
 * Drives the sales screens through the full Routes tree after an admin sign-in: the budget editor,
 * the sales list and its details drawer, the cash session and the point of sale. OpenAsync seeds a
 * uniquely named client directly into the host's in-memory state and makes sure a product with
 * code 101 exists. It then lets a test register this machine as a point of sale before navigating
 * and renders the page. Tests mix UI events, wrapped in Do or WaitForAssertion, with direct
 * client-service calls that create data the pages must then pick up. For ticket printing,
 * PseudoTerminal opens a pseudo-terminal whose slave path is given as the serial port and collects
 * whatever is written to it.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32.SafeHandles;
using MudBlazor;
using Syrilix.ERP.Desk.Components;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskCatalogPages.DeskCatalogPagesTests;

namespace Syrilix.Tests.DeskSalesPages;

/// <summary>The sales screens (budget editor, sales list details, cash, point of sale), used as a cashier does: behind the gate, through Routes and MainLayout.</summary>
public class DeskSalesPagesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Retry limit for every WaitForAssertion and WaitForElement in these tests.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>Logged in as admin on <paramref name="route"/>, with a client and a product in the stand-in.</summary>
    private async Task<(BunitContext Ctx, IRenderedComponent<Routes> Routes, string Client)> OpenAsync(string route, Action<BunitContext>? before = null)
    {
        // A unique name keeps this client's rows apart from those of other tests sharing the
        // fixture's host.
        var client = ApiStandIn.Unique("Cliente");
        // The client goes straight into the host's state rather than through an API call.
        // State.Gate is held while adding, so the write can't overlap other code that locks the
        // same gate.
        lock (stub.Host.State.Gate)
        {
            stub.Host.State.Erp.Add("clients", new JsonObject { ["clientId"] = Guid.NewGuid().ToString(), ["name"] = client, ["cuitOrCuil"] = "20111111112", ["active"] = true });
        }
        var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        // The product is created only while no products collection exists, so across the class it
        // is saved once. Its code 101 and price 2500 are what the point-of-sale and budget tests
        // rely on.
        if (!stub.Host.State.Erp.Has("products")) // as the product form saves it
            await ctx.Services.GetRequiredService<Syrilix.ERP.Client.Services.Admin.IProductService>().CreateProductAsync(
                new Syrilix.ERP.Models.Admin.Product.SaveProductRequest { ProductCode = "101", Name = "Yerba Mate 1kg", Price = 2500m, Iva = 21m, Active = true });
        // Runs after sign-in but before navigation, so a point of sale registered here already
        // exists when the page first loads.
        before?.Invoke(ctx);
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(route);
        // The caller owns the returned context and disposes it.
        return (ctx, ctx.Render<Routes>(), client);
    }

    /// <summary>A point of sale bound to this device's hardware id (what PosConfigurationService looks up).</summary>
    private void RegisterThisDevice(BunitContext ctx, int number, string name, string? ticketPort = null)
    {
        // The hardware id comes from this same context's license service, so the record matches
        // what that context will look up.
        var hardwareId = ctx.Services.GetRequiredService<Syrilix.ERP.Desk.Services.License.ILicenseValidationService>().GetHardwareId();
        // useTicketPrinter is true only when a port is passed, and every registration gets 9600
        // baud.
        lock (stub.Host.State.Gate)
            stub.Host.State.Erp.Add("pointofsale", new JsonObject
            {
                ["id"] = Guid.NewGuid().ToString(), ["number"] = number, ["name"] = name, ["hardwareId"] = hardwareId, ["inactive"] = false,
                ["ticketPort"] = ticketPort, ["ticketBaudRate"] = 9600, ["useTicketPrinter"] = ticketPort is not null
            });
    }

    /// <summary>
    /// Two decimals with group separators in the current culture, e.g. 5000 becomes 5,000.00 under
    /// an English culture.
    /// </summary>
    private static string Money(decimal amount) => amount.ToString("N2");

    /// <summary>
    /// Returns the first button whose text contains the given text. It is a substring match, so the
    /// earliest of several similar labels wins, and it throws when none matches.
    /// </summary>
    private static IElement Button(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll("button").First(b => b.TextContent.Contains(text));

    [Fact]
    public async Task Budget_editor_asks_for_the_client_and_saves_a_budget_back_to_the_list()
    {
        var (ctx, routes, client) = await OpenAsync("/budgets/new");
        await using var _ = ctx;
        // Saving before any client is chosen must show the required-client message.
        routes.WaitForElement("button.budget-save", Wait).Click();
        routes.WaitForAssertion(() => Assert.Contains("El cliente es requerido", routes.Markup), Wait);

        // Relies on the client OpenAsync just added being the last entry of the collection.
        var clientId = Guid.Parse(stub.Host.State.Erp.Coll("clients").Last().Key);
        var saved = await ctx.Services.GetRequiredService<Syrilix.ERP.Client.Services.IBudgetService>().SaveBudgetAsync(new()
        {
            ClientId = clientId, SaleProducts = [new() { Description = "Yerba Mate 1kg", Quantity = 1, Price = 2500m, TaxRate = 21m, Size = "", Color = "" }]
        });
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo($"/budgets/edit/{saved.Data!.EntityId}");
        routes.WaitForAssertion(() => // the editor has loaded the budget's lines and its client
        {
            Assert.Contains("Yerba Mate 1kg", routes.Find(".budget-items").TextContent);
            Assert.Contains(routes.FindAll("input"), i => i.GetAttribute("value")?.Contains(client) == true);
        }, Wait);
        // Raising the quantity to 2 should bring the total to 2 × 2500 = 5000.
        Do(routes, () => routes.Find(".budget-quantity input").Change("2"));
        routes.WaitForAssertion(() => Assert.Contains(Money(5000m), routes.Find(".budget-total").TextContent), Wait);
        // Saving returns to /budgets, where the client's row shows the new total.
        Do(routes, () => routes.Find("button.budget-save").Click());

        routes.WaitForAssertion(() =>
        {
            Assert.Equal("/budgets", DeskShellTests.Path(ctx));
            var row = routes.FindAll("tr").First(r => r.TextContent.Contains(client));
            Assert.Contains(Money(5000m), row.TextContent);
        }, Wait);
    }

    [Fact]
    public async Task A_row_of_the_sales_list_opens_its_details()
    {
        var (ctx, routes, client) = await OpenAsync("/reprint");
        await using var _ = ctx;
        var clientId = stub.Host.State.Erp.Coll("clients").Last().Key;
        var sales = ctx.Services.GetRequiredService<Syrilix.ERP.Client.Services.ISaleService>();
        // With the offline fallback off, the sale has to be stored by the host for the list to
        // show it. PosId 3 is what the drawer later shows as 0003.
        var saved = await sales.SaveSaleAsync(new Syrilix.ERP.Models.Shared.SaveSaleRequest
        {
            ClientId = Guid.Parse(clientId), InvoiceDt = DateTime.Now, Source = Syrilix.ERP.Models.SourceCode.Ticket, Total = 1210m, PosId = 3, PosName = "Mostrador",
            SaleProducts = [new() { Description = "Yerba Mate 1kg", Quantity = 1, Price = 1210m, TaxRate = 21m, Size = "", Color = "" }]
        }, enableOfflineFallback: false);
        Assert.True(saved.Status, saved.Message);
        routes.WaitForAssertion(() => Button(routes, "Buscar").Click(), Wait); // the list may have loaded before the sale was made

        // Clicking the first table row with this client's name opens the details drawer.
        routes.WaitForAssertion(() => routes.FindAll("tr.mud-table-row").First(r => r.TextContent.Contains(client)).Click(), Wait);

        routes.WaitForAssertion(() =>
        {
            var drawer = routes.Find(".sale-details-drawer");
            Assert.Contains("Ticket 0003-", drawer.TextContent);
            Assert.Contains(client, drawer.TextContent);
            Assert.Contains("Yerba Mate 1kg", drawer.TextContent);
        }, Wait);
    }

    [Fact]
    public async Task A_sale_synced_from_offline_is_pending_at_arca_until_its_retry_authorizes_it()
    {
        var (ctx, routes, client) = await OpenAsync("/reprint");
        await using var _ = ctx;
        var sales = ctx.Services.GetRequiredService<Syrilix.ERP.Client.Services.ISaleService>();
        var saved = await sales.SaveContingencySaleAsync(new Syrilix.ERP.Models.Shared.SaveSaleRequest // as PosOfflineService syncs it
        {
            ClientId = Guid.Parse(stub.Host.State.Erp.Coll("clients").Last().Key), InvoiceDt = DateTime.Now, Source = Syrilix.ERP.Models.SourceCode.PosOffline,
            Total = 1210m, PosId = 3, SaleProducts = [new() { Description = "Yerba Mate 1kg", Quantity = 1, Price = 1210m, TaxRate = 21m, Size = "", Color = "" }]
        });
        Assert.True(saved.Status, saved.Message);
        // Counts this client's sales by fiscal status through the service, so other tests' sales
        // stay out of the count.
        async Task<int> Listed(string status) => (await sales.SearchSalesAsync(new() { ClientName = client, FiscalStatus = status })).Data!.Items.Count; // "Estado Fiscal"
        // Right after the contingency save, the sale is pending and not yet authorized.
        Assert.Equal((1, 0), (await Listed("Pendiente"), await Listed("Autorizado")));
        IElement Row() => routes.FindAll("tr.mud-table-row").First(r => r.TextContent.Contains(client));
        Do(routes, () => Button(routes, "Buscar").Click());

        routes.WaitForAssertion(() => Assert.Contains("Pendiente", Row().TextContent), Wait);
        Do(routes, () => Row().QuerySelectorAll("button").First().Click()); // "Reintentar Autorización ARCA"
        routes.WaitForAssertion(() =>
        {
            Assert.Contains("Autorizado", Row().TextContent);
            Assert.Contains("autorizado/conciliado impositivamente", routes.Markup);
        }, Wait);
        // After the retry, the service-side counts flip to match what the row now shows.
        Assert.Equal((0, 1), (await Listed("Pendiente"), await Listed("Autorizado")));
    }

    [Fact]
    public async Task Cash_is_opened_and_counted_into_the_closures()
    {
        // Point of sale 7 is registered before the page loads, so the cash screen works against it
        // and its closures carry the name Caja Siete.
        var (ctx, routes, _) = await OpenAsync("/finance", c => RegisterThisDevice(c, 7, "Caja Siete"));
        await using var __ = ctx;

        // Opening balance of 1000. The open button is waited for until it is no longer disabled.
        routes.WaitForElement(".cash-opening input", Wait).Change("1000");
        routes.WaitForElement("button.cash-open:not([disabled])", Wait).Click();
        routes.WaitForAssertion(() => Assert.Contains("Caja abierta", routes.Find(".cash-session").TextContent), Wait);

        // Closing opens the count dialog. Counting the same 1000 that was opened leaves no
        // difference, which is why the dialog reports the cash as balanced.
        Do(routes, () => routes.Find("button.cash-close").Click());
        routes.WaitForAssertion(() => routes.FindAll(".mud-dialog .mud-input-control").First(c => c.TextContent.Contains("Efectivo en Caja")).QuerySelector("input")!.Input("1000"), Wait);
        routes.WaitForAssertion(() => Button(routes, "Registrar Arqueo Parcial").Click(), Wait);
        routes.WaitForAssertion(() => Assert.Contains("Caja Balanceada", routes.Find(".mud-dialog").TextContent), Wait);
        Do(routes, () => Button(routes, "Aceptar").Click());

        // The partial count shows up among the closures under this device's point of sale, with
        // the counted 1000.
        routes.WaitForAssertion(() =>
        {
            var row = routes.FindAll(".cash-closures tr.mud-table-row").First(r => r.TextContent.Contains("Caja Siete"));
            Assert.Contains("Arqueo parcial", row.TextContent);
            Assert.Contains(Money(1000m), row.TextContent);
        }, Wait);
    }

    [Fact]
    public async Task Point_of_sale_sells_a_product_by_code_and_prints_the_ticket()
    {
        // The pseudo-terminal's slave path becomes the ticket port of point of sale 8. Disposing
        // it at the end closes the master and stops its reader.
        using var printer = new PseudoTerminal();
        var (ctx, routes, _) = await OpenAsync("/pos", c => RegisterThisDevice(c, 8, "Mostrador Ocho", printer.Path));
        await using var __ = ctx;

        // Code 101 is the product OpenAsync ensures. Enter looks it up and fills the product
        // input.
        Do(routes, () => routes.Find(".pos-code input").Input("101"));
        Do(routes, () => routes.Find(".pos-code input").KeyDown(new Microsoft.AspNetCore.Components.Web.KeyboardEventArgs { Key = "Enter" }));
        routes.WaitForAssertion(() => Assert.Contains("Yerba Mate 1kg", routes.FindAll("input").Select(i => i.GetAttribute("value"))), Wait);
        // Quantity 3 at 2500 gives the 7500 total checked next.
        Do(routes, () => routes.Find(".pos-quantity input").Change("3"));
        Do(routes, () => routes.Find("button.pos-add").Click());
        routes.WaitForAssertion(() => Assert.Contains(Money(7500m), routes.Find(".pos-total").TextContent), Wait);
        // Ticking the ticket box makes the charge also print, which the printer output check below
        // depends on.
        Do(routes, () => routes.Find(".pos-ticket input").Change(true));
        Do(routes, () => routes.Find("button.pos-charge").Click());

        routes.WaitForAssertion(() =>
        {
            Assert.Contains(ctx.Services.GetRequiredService<ISnackbar>().ShownSnackbars, s => s.Message.Contains("Venta registrada"));
            Assert.Contains("Ingrese un código", routes.Find(".pos-items").TextContent);
            // The output is upper-cased before the check, so the ticket's letter case doesn't
            // matter.
            Assert.Contains("YERBA MATE 1KG", printer.Output.ToUpperInvariant());
        }, Wait);
    }

    /// <summary>A pseudo-terminal standing in for the ticket printer's serial port: what is written to <see cref="Path"/> is read back.</summary>
    private sealed class PseudoTerminal : IDisposable
    {
        /// <summary>
        /// Master side of the pseudo-terminal; reading it yields what is written to the slave at
        /// Path.
        /// </summary>
        private readonly FileStream _master;
        /// <summary>
        /// Bytes received so far. The reader task and Output both lock on this stream.
        /// </summary>
        private readonly MemoryStream _received = new();

        public PseudoTerminal()
        {
            var fd = posix_openpt(0x2 | 0x100); // O_RDWR | O_NOCTTY
            Assert.True(fd >= 0 && grantpt(fd) == 0 && unlockpt(fd) == 0, "no pseudo-terminal");
            // grantpt and unlockpt have succeeded, so the slave can be opened. ptsname's result is
            // copied to a managed string at once.
            Path = Marshal.PtrToStringAnsi(ptsname(fd))!;
            // The handle owns fd, so disposing the stream closes it. A buffer size of 1 leaves
            // reads unbuffered, so each Read returns whatever has arrived.
            _master = new FileStream(new SafeFileHandle(fd, ownsHandle: true), FileAccess.ReadWrite, 1);
            // Reads on a background task until Read returns 0, or throws once Dispose closes the
            // master. Those two exceptions end the loop quietly.
            _ = Task.Run(() =>
            {
                var buffer = new byte[4096];
                try
                {
                    for (int n; (n = _master.Read(buffer)) > 0;)
                        lock (_received) _received.Write(buffer, 0, n);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            });
        }

        public string Path { get; }

        /// <summary>
        /// Latin-1 maps every byte to one character, so each received byte shows up in the text
        /// without decoding errors.
        /// </summary>
        public string Output { get { lock (_received) return Encoding.Latin1.GetString(_received.ToArray()); } }

        public void Dispose() => _master.Dispose();

        /// <summary>
        /// libc entry points for opening and preparing a pseudo-terminal pair, available on
        /// Unix-like systems.
        /// </summary>
        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
    }
}
