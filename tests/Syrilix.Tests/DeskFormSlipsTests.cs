/*
 * Exercises form dialogs through Routes, using helpers imported from DeskCatalogPagesTests and
 * DeskSlipsTests. Two tests store a record through the client services, open it in its dialog,
 * save it, and read it back through the service to check that the fields the form didn't change
 * are still there. The theory opens four screens, saves an empty new form, and checks both the
 * required-field message and that the host's collection counts haven't changed.
 */
using Bunit;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.Tests.DeskJobs;
using Syrilix.Tests.DeskShell;
using Syrilix.Tests.DeskSlips;
using static Syrilix.Tests.DeskCatalogPages.DeskCatalogPagesTests;

namespace Syrilix.Tests.DeskFormSlips;

/// <summary>The form dialogs as a user meets them: an edit keeps what its form didn't touch; an empty save shows the message and stores nothing.</summary>
public class DeskFormSlipsTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task A_price_edit_of_a_product_keeps_its_stock_settings_providers_and_flags()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var name = ApiStandIn.Unique("Cemento");
        var provider = Guid.NewGuid();
        // The product gets stock settings, a provider and flags that the price edit never touches,
        // so the test can see whether a save through the form keeps them.
        Assert.True((await DeskSlipsTests.Service<IProductService>(ctx).CreateProductAsync(new SaveProductRequest
        {
            Name = name, Price = 10, Active = true, CheckStock = true, RequiresBatch = true, MargenGanancia = 30, WebPrice = 12, Providers = [provider],
            StockSettings = [new WarehouseStockDto { WarehouseId = Guid.NewGuid(), Name = "Depósito " + name, MinStock = 3, MaxStock = 40 }]
        })).Status);
        var routes = Open(ctx, "/admin/products", "Productos");

        // The second-to-last button of the product's row opens the form that is edited here.
        Do(routes, () => Buttons(Row(routes, name))[^2].Click());
        // Waits until the form shows the product's name, so the price change goes into the loaded
        // product.
        routes.WaitForAssertion(() => Assert.Equal(name, Field(routes, "Nombre").GetAttribute("value")), Wait);
        Do(routes, () => Field(routes, "Precio").Change("15"));
        Do(routes, () => DialogButton(routes, "Guardar").Click());
        routes.WaitForAssertion(() => Assert.Empty(routes.FindAll(".mud-dialog")), Wait);
        // The row's first button opens a dialog that, once loaded, lists the warehouse's stock
        // settings.
        Do(routes, () => Buttons(Row(routes, name))[0].Click());

        routes.WaitForAssertion(() => Assert.Contains("Depósito " + name, routes.Find(".mud-dialog").TextContent), Wait);
        // The product is found again by its unique name; Single fails if the search returns more
        // or fewer than one item.
        var id = (await DeskSlipsTests.Service<IProductService>(ctx).SearchProductsAsync(new SearchProductRequest { Name = name })).Data!.Items.Single().ProductId;
        var saved = (await DeskSlipsTests.Service<IProductService>(ctx).GetProductAsync(id)).Data!;
        // Only the price changed, to 15; the min and max stock of 3 and 40 and the single provider
        // are the values the product was created with.
        Assert.Equal((15m, 3m, 40m, provider), (saved.Price, saved.StockSettings.Single().MinStock, saved.StockSettings.Single().MaxStock, saved.Providers.Single()));
        Assert.Equal((true, true, 30m, 12m), (saved.CheckStock, saved.RequiresBatch, saved.MargenGanancia, saved.WebPrice));
    }

    [Fact]
    public async Task Reopening_a_purchase_shows_its_warehouse_and_saving_keeps_it()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var name = ApiStandIn.Unique("Arena");
        var (product, warehouse) = await DeskStandInJobsTests.ProductAndWarehouseAsync(ctx, name);
        var provider = await DeskSlipsTests.Service<IProviderService>(ctx).CreateProviderAsync(new SaveProviderRequest { Name = "Proveedor " + name, Cuit = "30-70000001-5", Active = true });
        // The unique invoice number is used to find the purchase's row in the list.
        var number = ApiStandIn.Unique("0002");
        var purchase = await DeskSlipsTests.Service<IPurchaseService>(ctx).SavePurchaseAsync(new SavePurchaseRequest
        {
            ProviderId = provider.Data!.EntityId, WarehouseId = warehouse, PointOfSale = "0003", Type = "A", InvoiceNumber = number, InvoiceDt = DateTime.Today,
            PurchaseProducts = [new PurchaseProductModel { ProductId = product, Quantity = 1, UnitPrice = 100, CostPrice = 100, SubTotal = 100 }]
        });
        var routes = Open(ctx, "/purchases", "Compras");

        Do(routes, () => Buttons(Row(routes, number))[0].Click());
        routes.WaitForAssertion(() => // the dialog has loaded the purchase, its provider and its warehouse
        {
            Assert.Contains("Proveedor " + name, Field(routes, "Proveedor").GetAttribute("value"));
            Assert.Equal("Depósito " + name, Field(routes, "Depósito (Opcional)").GetAttribute("value"));
        }, Wait);
        Do(routes, () => DialogButton(routes, "Guardar").Click());

        routes.WaitForAssertion(() => Assert.Empty(routes.FindAll(".mud-dialog")), Wait);
        var saved = (await DeskSlipsTests.Service<IPurchaseService>(ctx).GetPurchaseAsync(purchase.Data!.EntityId)).Data!;
        // After the save, the warehouse and the point of sale "0003" are still the values the
        // purchase was created with.
        Assert.Equal((warehouse, "0003"), (saved.WarehouseId, saved.PointOfSale));
    }

    /// <summary>
    /// Each row gives a screen, its new-record button, the message the empty save must show, and
    /// the host collection that must not grow.
    /// </summary>
    [Theory]
    [InlineData("/stock/batches", "Nuevo lote", "El producto es obligatorio.", "batch")]
    [InlineData("/stock/serials", "Nuevo Serial", "El producto es obligatorio.", "serialnumber")]
    [InlineData("/admin/price-lists", "Nueva lista", "El nombre es obligatorio.", "pricelist")]
    [InlineData("/admin/cities", "Nueva Ciudad", "La provincia es obligatoria.", "cities")]
    public async Task An_empty_save_shows_the_required_message_and_stores_nothing(string route, string newButton, string message, string collection)
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var page = await DeskSlipsTests.OpenAsync(ctx, route);
        // Adds up the counts in both the ERP and Admin stores under the host's Gate lock, so the
        // count doesn't depend on which store the screen writes to.
        int Stored() { lock (stub.Host.State.Gate) return stub.Host.State.Erp.Coll(collection).Count + stub.Host.State.Admin.Coll(collection).Count; }
        var before = Stored();

        DeskSlipsTests.Click(page, newButton);
        // Waits until the new form's inputs have rendered before pressing save.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".mud-dialog input")), Wait);
        DeskSlipsTests.Click(page, "Guardar", ".mud-dialog");

        page.WaitForAssertion(() => Assert.Contains(message, page.Find(".mud-dialog").TextContent), Wait);
        // An empty save must not show a success snackbar.
        Assert.DoesNotContain(DeskSlipsTests.Service<ISnackbar>(ctx).ShownSnackbars, s => s.Severity == Severity.Success);
        Assert.Equal(before, Stored());
    }
}
