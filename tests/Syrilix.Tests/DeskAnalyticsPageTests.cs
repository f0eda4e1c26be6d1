/*
 * Checks the trends dashboard at /analytics against data this test saves first. The test signs in
 * as admin through the DeskShellTests helpers and creates two products, a provider and two
 * clients. It then saves two sales and one purchase through the client services. Next it
 * navigates, renders Routes and reads the KPI cards and the table of each tab, ending with the
 * all-products dialog. Kpi, Rows and Money read or format the rendered markup, and every wait is
 * bounded by Wait.
 */
using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Shared;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskPages;

/// <summary>The trends dashboard (/analytics), opened behind the gate through Routes and MainLayout after a day of sales and a purchase.</summary>
public class DeskAnalyticsPageTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper bound for each WaitForAssertion here; the page fills its cards and tables from API
    /// calls after the first render, so assertions are retried until they pass or this time runs
    /// out.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Trends_dashboard_shows_the_sales_and_the_purchase_of_the_period_in_its_tabs()
    {
        // await using disposes the bUnit context, and everything it registered, when the test
        // ends.
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        // Names come from ApiStandIn.Unique so the assertions can find this test's rows by text.
        var (yerba, cafe, provider) = (ApiStandIn.Unique("Yerba"), ApiStandIn.Unique("Café"), ApiStandIn.Unique("Distribuidora"));
        // Clients are created over HTTP by NewClientAsync rather than through a client service.
        var (bigClient, smallClient) = (await NewClientAsync(stub.Host, "Cliente"), await NewClientAsync(stub.Host, "Cliente"));
        var products = ctx.Services.GetRequiredService<IProductService>();
        // Data! assumes the create succeeded; a failed create throws here instead of at a later
        // assertion.
        var yerbaId = (await products.CreateProductAsync(new SaveProductRequest { Name = yerba, Price = 1000m, Active = true })).Data!.EntityId;
        var cafeId = (await products.CreateProductAsync(new SaveProductRequest { Name = cafe, Price = 250m, Active = true })).Data!.EntityId;
        var providerId = (await ctx.Services.GetRequiredService<IProviderService>().CreateProviderAsync(new SaveProviderRequest { Name = provider, Active = true })).Data!.EntityId;

        var sales = ctx.Services.GetRequiredService<ISaleService>();
        // Two sales. The big client buys 3 yerba at 1000, which is 3000. The small client buys 1
        // yerba at 1000 plus 2 café at 250, which is 1500. Together they make 4500.
        foreach (var (client, source, lines) in new[]
        {
            (bigClient.Id, SourceCode.FacturaElectronica, new List<ProductModel> { Line(yerbaId, yerba, 3, 1000m) }),
            (smallClient.Id, SourceCode.Ticket, [Line(yerbaId, yerba, 1, 1000m), Line(cafeId, cafe, 2, 250m)])
        })
        {
            // Total is the sum of Price × Quantity over the lines, so it matches what the lines
            // themselves add up to.
            var sale = await sales.SaveSaleAsync(new SaveSaleRequest
            {
                ClientId = client, InvoiceDt = DateTime.Now, Source = source, Total = lines.Sum(l => l.Price * l.Quantity), PosId = 1, PosName = "Mostrador", SaleProducts = lines
            }, enableOfflineFallback: false);
            Assert.True(sale.Status, sale.Message);
        }
        // 10 units at 600 makes 6000, the figure expected in Compras Totales and in the provider
        // ranking.
        var purchase = await ctx.Services.GetRequiredService<IPurchaseService>().SavePurchaseAsync(new SavePurchaseRequest
        {
            ProviderId = providerId, InvoiceNumber = "00000001", InvoiceDt = DateTime.Now, Total = 6000m,
            PurchaseProducts = [new() { ProductId = yerbaId, ProductName = yerba, Quantity = 10, UnitPrice = 600m, SubTotal = 6000m }]
        });
        Assert.True(purchase.Status, purchase.Message);

        // Navigation happens before Routes is rendered, so the router resolves /analytics on its
        // first render.
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/analytics");
        var routes = ctx.Render<Routes>();
        // Retries until the KPI cards show the saved data: 3000 + 1500 = 4500 in sales and 6000 in
        // purchases.
        routes.WaitForAssertion(() =>
        {
            Assert.Contains(Money(4500m), Kpi(routes, "Ventas Totales"));
            Assert.Contains(Money(6000m), Kpi(routes, "Compras Totales"));
        }, Wait);

        // Yerba sold 3 + 1 = 4 units at 1000, which is 4000, against café's 2 × 250 = 500, so
        // yerba is the first row.
        var topProduct = (await Rows(routes, "Productos Más Vendidos"))[0];
        Assert.Contains(yerba, topProduct.TextContent);
        Assert.Contains(Money(4000m), topProduct.TextContent);

        var clients = await Rows(routes, "Ranking de Clientes");
        // The first cell of each row holds the client name. The order expected is 3000 before
        // 1500, so the big client comes first.
        Assert.Equal([bigClient.Name, smallClient.Name], clients.Select(r => r.QuerySelector("td")!.TextContent.Trim()));
        Assert.Contains(Money(3000m), clients[0].TextContent);

        // Single fails unless the provider tab lists exactly one row.
        var providerRow = (await Rows(routes, "Ranking de Proveedores")).Single();
        Assert.Contains(provider, providerRow.TextContent);
        Assert.Contains(Money(6000m), providerRow.TextContent);

        // Reopens the product tab, so the first button inside the tab panels belongs to that tab.
        await Rows(routes, "Productos Más Vendidos");
        await routes.InvokeAsync(() => routes.Find(".mud-tabs-panels button").Click());
        routes.WaitForAssertion(() =>
        {
            var dialog = routes.Find(".mud-dialog").TextContent;
            Assert.Contains("Todos los Productos Vendidos", dialog);
            Assert.Contains(cafe, dialog);
            // Both products sold show up in the dialog's count.
            Assert.Contains("2 de 2 productos", dialog);
        }, Wait);
    }

    /// <summary>A client stored as the clients list shows it (the ERP client service's save request carries no fields).</summary>
    internal static async Task<(Guid Id, string Name)> NewClientAsync(Syrilix.Stub.StubHost host, string prefix, string? cuit = null)
    {
        // Posts camelCase JSON straight to the ERP URL and reads entityId from the data object of
        // the reply.
        var name = ApiStandIn.Unique(prefix);
        using var api = new HttpClient();
        var saved = await (await api.PostAsJsonAsync(host.ErpUrl + "api/clients", new { clientId = (Guid?)null, name, cuitOrCuil = cuit, active = true }))
            .Content.ReadFromJsonAsync<System.Text.Json.Nodes.JsonObject>();
        // A missing data or entityId node, or a value that is not a Guid, throws here.
        return (Guid.Parse(saved!["data"]!["entityId"]!.GetValue<string>()), name);
    }

    /// <summary>
    /// Every sale line gets a 21% tax rate and empty size and colour.
    /// </summary>
    private static ProductModel Line(Guid productId, string name, decimal quantity, decimal price) =>
        new() { ProductId = productId, Description = name, Quantity = quantity, Price = price, TaxRate = 21m, Size = "", Color = "" };

    /// <summary>
    /// Single throws when no card, or more than one, has exactly this label; inside
    /// WaitForAssertion that throw just causes a retry.
    /// </summary>
    internal static string Kpi(IRenderedComponent<Routes> routes, string label) =>
        routes.FindAll(".report-kpi-card").Single(c => c.QuerySelector(".report-kpi-label")!.TextContent == label).QuerySelector(".report-kpi-value")!.TextContent;

    /// <summary>
    /// N2 uses the current culture; for example, 4500 becomes "4,500.00" under en-US. The page's
    /// text must be formatted the same way for Contains to match.
    /// </summary>
    private static string Money(decimal amount) => amount.ToString("N2");

    /// <summary>Opens the tab and returns the rows of its table.</summary>
    private static async Task<List<IElement>> Rows(IRenderedComponent<Routes> routes, string tab)
    {
        // Clicks, on the renderer's dispatcher, the first tab whose text contains the label.
        await routes.InvokeAsync(() => routes.FindAll(".mud-tab").First(t => t.TextContent.Contains(tab)).Click());
        // Waits for at least one data row; an empty table makes this time out after Wait.
        routes.WaitForAssertion(() => Assert.NotEmpty(routes.FindAll(".mud-tabs-panels tbody tr.mud-table-row")), Wait);
        return routes.FindAll(".mud-tabs-panels tbody tr.mud-table-row").ToList();
    }
}
