/*
 * Checks the home dashboard through Routes. The test signs in, stores a company and a product
 * through the client services, and records a sale with SellAsync. It then renders "/" and reads
 * the month total, today's count, the latest invoice and the top product. After a second sale, it
 * picks the company in the company select and waits for the cards to show the new figures, which
 * shows that changing the company reloads the dashboard.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskDashboard;

/// <summary>The home page's dashboard, read as a user does: behind the gate, through Routes and MainLayout.</summary>
public class DeskDashboardTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Home_shows_the_sales_of_the_month_and_of_today_and_reloads_when_the_company_changes()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var company = ApiStandIn.Unique("Empresa");
        Assert.True((await ctx.Services.GetRequiredService<ICompanyService>().SaveCompanyAsync(new SaveCompanyRequest { Name = company, CUIT = "20123456786" })).Status);
        var product = ApiStandIn.Unique("Yerba");
        var saved = await ctx.Services.GetRequiredService<IProductService>().CreateProductAsync(new SaveProductRequest { ProductCode = "101", Name = product, Price = 1210m, Iva = 21m, Active = true });
        await SellAsync(ctx, saved.Data!.EntityId, product, 2);

        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/");
        var routes = ctx.Render<Routes>();
        routes.WaitForAssertion(() =>
        {
            // Two units at 1210 give 2420, formatted with the current culture's currency format,
            // as the card shows it. Today's card shows the number of sales, "1".
            Assert.Equal(2420m.ToString("C2"), routes.Find(".home-month-sales .mud-typography-h5").TextContent);
            Assert.Equal("1", routes.Find(".home-today-sales .mud-typography-h5").TextContent);
            Assert.Contains("Factura 0003-00000001", routes.Find(".home-latest-sales tbody tr").TextContent);
            Assert.Contains(product, routes.Find(".home-top-products tbody tr").TextContent);
        }, Wait);

        // This sale is recorded before the company is picked, so only a reload can bring it onto
        // the dashboard.
        await SellAsync(ctx, saved.Data.EntityId, product, 1);
        var selector = routes.FindComponent<MudSelect<Guid?>>();
        await routes.InvokeAsync(() => selector.Instance.OpenMenu());
        // The click is retried inside WaitForAssertion until the open popover lists the company.
        routes.WaitForAssertion(() => routes.InvokeAsync(() => routes.FindAll(".mud-popover-open .mud-list-item").First(i => i.TextContent.Contains(company)).Click()).GetAwaiter().GetResult(), Wait);

        routes.WaitForAssertion(() =>
        {
            Assert.Contains(company, routes.Find(".home-welcome").TextContent);
            // The second sale of one unit adds 1210, so the month total is 2420 + 1210 = 3630 and
            // today's count is "2".
            Assert.Equal(3630m.ToString("C2"), routes.Find(".home-month-sales .mud-typography-h5").TextContent);
            Assert.Equal("2", routes.Find(".home-today-sales .mud-typography-h5").TextContent);
            Assert.Contains("Factura 0003-00000002", routes.Find(".home-latest-sales tbody tr").TextContent);
        }, Wait);
    }

    /// <summary>An invoice of the product at the counter (point of sale 3), as the point of sale saves it.</summary>
    private static async Task SellAsync(BunitContext ctx, Guid productId, string product, int quantity)
    {
        var sale = await ctx.Services.GetRequiredService<ISaleService>().SaveSaleAsync(new SaveSaleRequest
        {
            InvoiceDt = DateTime.Now, Total = 1210m * quantity, PosId = 3, PosName = "Mostrador",
            SaleProducts = [new() { ProductId = productId, Description = product, Quantity = quantity, Price = 1000m, TaxRate = 21m, Size = "", Color = "" }]
        }, enableOfflineFallback: false);
        Assert.True(sale.Status, sale.Message);
    }
}
