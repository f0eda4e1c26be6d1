using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Reports;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.PhysicalInventory;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.ProductExpiration;
using Syrilix.ERP.Models.Admin.Warehouse;
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.ERP.Models.Stock;
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskJobs;

/// <summary>The jobs that failed against the API stand-in, through the screens (Routes and MainLayout) and the program's client services.</summary>
public class DeskStandInJobsTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Signs in first, then navigates, then renders Routes, so the first render already shows the
    /// requested route with a signed-in session.
    /// </summary>
    internal static async Task<IRenderedComponent<Routes>> OpenAsync(BunitContext ctx, string route)
    {
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(route);
        return ctx.Render<Routes>();
    }

    /// <summary>
    /// Resolves a service from the same container the rendered components use, so data seeded
    /// through it is the data the screens show.
    /// </summary>
    internal static T Service<T>(BunitContext ctx) where T : notnull => ctx.Services.GetRequiredService<T>();

    /// <summary>
    /// Retries for up to ten seconds, because Last throws until a matching button has rendered. It
    /// clicks the last match in document order, and the text match ignores case.
    /// </summary>
    internal static void Click(IRenderedComponent<Routes> page, string text) =>
        page.WaitForAssertion(() => page.FindAll("button").Last(b => b.TextContent.Contains(text, StringComparison.OrdinalIgnoreCase)).Click(),
            TimeSpan.FromSeconds(10));

    /// <summary>
    /// Creates a product priced at 10 and a warehouse named "Depósito " plus the given name. It
    /// returns both ids, and a failed save stops the test with both server messages.
    /// </summary>
    internal static async Task<(Guid Product, Guid Warehouse)> ProductAndWarehouseAsync(BunitContext ctx, string name)
    {
        var product = await Service<IProductService>(ctx).CreateProductAsync(new SaveProductRequest { Name = name, Price = 10, Active = true });
        var warehouse = await Service<IWarehouseService>(ctx).CreateAsync(new SaveWarehouseRequest { Name = "Depósito " + name });
        Assert.True(product.Status && warehouse.Status, product.Message + warehouse.Message);
        return (product.Data!.EntityId, warehouse.Data!.EntityId);
    }

    /// <summary>
    /// The province is created after the page has rendered, so it can appear in the select only if
    /// the dialog loads provinces when it opens.
    /// </summary>
    [Fact]
    public async Task City_dialog_lists_every_province_and_the_city_is_saved_under_it()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var province = ApiStandIn.Unique("Provincia");
        var page = await OpenAsync(ctx, "/admin/cities");
        Assert.True((await Service<IAdminStateClient>(ctx).CreateStateAsync(new SaveStateRequest { Name = province })).Status);

        Click(page, "Nueva Ciudad");
        page.WaitForAssertion(() => page.Find(".mud-dialog input").Change("Villa Test"), TimeSpan.FromSeconds(10));
        var select = page.FindComponent<MudSelect<Guid>>();
        // Opens the select's menu on the renderer's dispatcher, which lets its list items render
        // for the click that follows.
        await page.InvokeAsync(() => select.Instance.OpenMenu());
        page.WaitForAssertion(() => page.FindAll(".mud-list-item").First(i => i.TextContent.Contains(province)).Click(), TimeSpan.FromSeconds(10));
        Click(page, "Guardar");

        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr"), r => r.TextContent.Contains("Villa Test") && r.TextContent.Contains(province)),
            TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// Ten earlier companies plus the new one make eleven. The grid shows the new one, while the
    /// PDF must hold all eleven names.
    /// </summary>
    [Fact]
    public async Task A_company_saved_through_company_info_is_listed_opened_and_exported_as_pdf()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Firma");
        // Signs in before the service calls, because the seeding happens before OpenAsync, which
        // signs in again later.
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var earlier = Enumerable.Range(1, 10).Select(_ => ApiStandIn.Unique("Firma")).ToList(); // one more than the grid's page: the PDF holds them all
        foreach (var other in earlier)
            Assert.True((await Service<ICompanyService>(ctx).SaveCompanyAsync(new SaveCompanyRequest { Name = other, CUIT = "20123456786" })).Status);
        var saved = await Service<ICompanyService>(ctx).SaveCompanyAsync(new SaveCompanyRequest { Name = name, CUIT = "20123456786" });
        Assert.True(saved.Status, saved.Message);

        var id = (await Service<ICompanyService>(ctx).SearchCompaniesAsync(new SearchCompanyRequest { SearchTerm = name })).Data!.Items.Single().CompanyId;
        Assert.Equal(name, (await Service<ICompanyService>(ctx).GetCompanyAsync(id)).Data!.Name);
        var page = await OpenAsync(ctx, "/companies");
        page.WaitForAssertion(() => Assert.Contains(name, page.Markup), TimeSpan.FromSeconds(10));

        Click(page, "PDF");
        // A PDF file starts with the bytes "%PDF", so the first four bytes of the downloaded array
        // show that a PDF was produced.
        page.WaitForAssertion(() => Assert.Contains(ctx.JSInterop.Invocations, i => i.Identifier == "fileDownload.downloadFile"
            && ((byte[])i.Arguments[0]!).AsSpan(0, 4).SequenceEqual("%PDF"u8)), TimeSpan.FromSeconds(10));
        // Latin1 maps each byte to one character, so any byte sequence decodes. The check needs
        // each company name to appear as plain bytes in the file.
        var pdf = System.Text.Encoding.Latin1.GetString((byte[])ctx.JSInterop.Invocations.Last(i => i.Identifier == "fileDownload.downloadFile").Arguments[0]!);
        Assert.All(earlier.Append(name), company => Assert.Contains(company, pdf));
    }

    /// <summary>
    /// Seeds 6 units of stock, then creates an inventory in "InProgress" state with no lines. The
    /// list row must show the warehouse name, and a "Completar" tooltip must be offered.
    /// </summary>
    [Fact]
    public async Task A_physical_inventory_in_progress_offers_Completar()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var (product, warehouse) = await ProductAndWarehouseAsync(ctx, ApiStandIn.Unique("Harina"));
        Assert.True((await Service<IStockClientService>(ctx).AdjustStockAsync(new AdjustStockRequest { ProductId = product, WarehouseId = warehouse, Quantity = 6 })).Status);
        var counted = await Service<IPhysicalInventoryService>(ctx).GetWarehouseStockAsync(warehouse); // "Cargar stock actual del depósito"
        // The warehouse-stock call returns untyped JSON, which is read as an array that must hold
        // exactly one entry whose "stock" is 6.
        Assert.Equal(6m, ((System.Text.Json.JsonElement)counted.Data!).EnumerateArray().Single().GetProperty("stock").GetDecimal());
        var number = ApiStandIn.Unique("INV");
        Assert.True((await Service<IPhysicalInventoryService>(ctx).CreateAsync(new SaveInventoryRequest
        {
            WarehouseId = warehouse, InventoryDate = DateTime.Today, InventoryNumber = number, Status = "InProgress", Items = []
        })).Status);

        var page = await OpenAsync(ctx, "/physical-inventories");
        page.WaitForAssertion(() =>
        {
            // The warehouse is named "Depósito " plus the generated name, so this holds when that
            // name begins with "Harina".
            Assert.Contains("Depósito Harina", page.FindAll("tr").Single(r => r.TextContent.Contains(number)).TextContent);
            Assert.Contains(page.FindComponents<MudTooltip>(), t => t.Instance.Text == "Completar");
        }, TimeSpan.FromSeconds(10));
    }

    /// <summary>
    /// "Azúcar" is used as given, not through Unique, because the line's component name is compared
    /// for exact equality.
    /// </summary>
    [Fact]
    public async Task Bom_lines_get_ids_and_the_names_of_their_products()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var (output, _) = await ProductAndWarehouseAsync(ctx, ApiStandIn.Unique("Torta"));
        var (component, _) = await ProductAndWarehouseAsync(ctx, "Azúcar");
        var boms = Service<IBillOfMaterialsService>(ctx);
        var saved = await boms.CreateAsync(new SaveBomRequest
        {
            Code = "B1", Name = "Torta", OutputProductId = output, OutputQuantity = 1, OutputUnit = "u",
            Items = [new SaveBomItemDto { ComponentProductId = component, Quantity = 2, Unit = "kg", Sequence = 1 }]
        });

        var bom = await boms.GetBomAsync(saved.Data!.EntityId);
        Assert.True(bom.Status, bom.Message);
        var line = Assert.Single(bom.Data!.Items);
        Assert.NotEqual(Guid.Empty, line.Id);
        Assert.Equal("Azúcar", line.ComponentProductName);
        // The search term "Torta" can match BOMs from other tests, so the row is picked by the
        // saved id before its line count of 1 is checked.
        Assert.Equal(1, (await boms.SearchBomsAsync(new SearchBomRequest { SearchTerm = "Torta" })).Data!.Items.Single(b => b.Id == saved.Data.EntityId).ItemsCount);
    }

    [Fact]
    public async Task Saving_an_expiration_again_updates_its_row_which_shows_the_product()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Yogur");
        var (product, _) = await ProductAndWarehouseAsync(ctx, name);
        var expirations = Service<IProductExpirationService>(ctx);
        // Saves the same product and lot twice, with quantities 3 and then 7. A second save must
        // update the row, so the search expects one row holding 7.
        foreach (var quantity in new[] { 3m, 7m })
            Assert.True((await expirations.SaveAsync(new SaveExpirationRequest { ProductId = product, Lot = "L-9", ExpirationDate = DateTime.Today.AddDays(9), Quantity = quantity })).Status);

        var rows = (await expirations.SearchExpirationsAsync(new SearchExpirationRequest { ProductSearchTerm = name, PageSize = 50 })).Data!.Items;
        var row = Assert.Single(rows);
        Assert.Equal((7m, name), (row.Quantity, row.ProductName));
        Assert.NotEqual(0, row.ProductCode);
        // A lot filter that matches nothing must empty the result even though the product term
        // alone matches.
        Assert.Empty((await expirations.SearchExpirationsAsync(new SearchExpirationRequest { Lot = "otro", ProductSearchTerm = name })).Data!.Items);
    }

    [Fact]
    public async Task Searches_apply_every_filter_they_send()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Tornillo");
        var (product, from) = await ProductAndWarehouseAsync(ctx, name);
        var (_, to) = await ProductAndWarehouseAsync(ctx, ApiStandIn.Unique("Tuerca"));
        var serials = Service<ISerialNumberService>(ctx);
        // Two serials share the product and warehouse but differ in status. Filtering by "Sold"
        // must return only "SN2-", and filtering by number "SN-" must return one row.
        foreach (var (number, status) in new[] { ("SN-" + name, "Available"), ("SN2-" + name, "Sold") })
            Assert.True((await serials.CreateAsync(new SaveSerialNumberRequest { Number = number, ProductId = product, StatusCode = status, WarehouseId = from })).Status);
        var transfers = Service<IWarehouseTransferService>(ctx);
        var transferNumber = ApiStandIn.Unique("TR");
        Assert.True((await transfers.CreateAsync(new SaveTransferRequest
        {
            FromWarehouseId = from, ToWarehouseId = to, TransferDate = DateTime.Today, TransferNumber = transferNumber, StatusCode = "Draft",
            Items = [new TransferItem { ProductId = product, Quantity = 1 }]
        })).Status);
        // Adjusts the source warehouse to 4 after the draft transfer, so the only expected
        // movement is this adjustment with a balance of 4.
        Assert.True((await Service<IStockClientService>(ctx).AdjustStockAsync(new AdjustStockRequest { ProductId = product, WarehouseId = from, Quantity = 4 })).Status);

        var sold = (await serials.SearchSerialNumbersAsync(new SearchSerialNumberRequest { ProductSearchTerm = name, StatusCode = "Sold" })).Data!.Items;
        Assert.Equal(("SN2-" + name, name), (Assert.Single(sold).Number, sold[0].ProductName));
        Assert.Single((await serials.SearchSerialNumbersAsync(new SearchSerialNumberRequest { Number = "SN-" + name })).Data!.Items);
        var transfer = Assert.Single((await transfers.SearchWarehouseTransfersAsync(new SearchTransferRequest { TransferNumber = transferNumber })).Data!.Items);
        Assert.Equal(("Depósito " + name, 1), (transfer.FromWarehouseName, transfer.ItemsCount));
        // The transfer was saved as "Draft", so a "Completed" filter on its number must return
        // nothing.
        Assert.Empty((await transfers.SearchWarehouseTransfersAsync(new SearchTransferRequest { TransferNumber = transferNumber, StatusCode = "Completed" })).Data!.Items);
        var movement = Assert.Single((await Service<IStockClientService>(ctx).SearchStockMovementsAsync(new SearchStockMovementRequest { ProductSearchTerm = name })).Data!.Items);
        Assert.Equal((4m, name), (movement.BalanceAfter, movement.ProductName));
        Assert.NotEqual(default, movement.Timestamp);
        // The product now holds 4 units, so an out-of-stock filter must leave it out.
        var stock = await Service<IProductService>(ctx).SearchProductsAsync(new SearchProductRequest { Name = name, StockFilter = "out" });
        Assert.Empty(stock.Data!.Items);
        async Task<int> Dated(DateTime? from, DateTime? to) => // "Rango de Fechas": DateFrom and DateTo bound the transfer's date
            (await transfers.SearchWarehouseTransfersAsync(new SearchTransferRequest { TransferNumber = transferNumber, DateFrom = from, DateTo = to })).Data!.Items.Count;
        // From yesterday to tomorrow includes today's transfer (1). From tomorrow onward excludes
        // it (0), and up to yesterday excludes it (0).
        Assert.Equal((1, 0, 0), (await Dated(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)), await Dated(DateTime.Today.AddDays(1), null), await Dated(null, DateTime.Today.AddDays(-1))));
    }

    [Fact]
    public async Task The_transfers_pdf_holds_a_transfer_made_today_as_the_list_does()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var (product, from) = await ProductAndWarehouseAsync(ctx, ApiStandIn.Unique("Clavo"));
        var (_, to) = await ProductAndWarehouseAsync(ctx, ApiStandIn.Unique("Arandela"));
        var number = ApiStandIn.Unique("TR");
        // Uses DateTime.Now rather than Today, so the transfer carries a time later than midnight
        // and still has to fall inside a range ending today.
        Assert.True((await Service<IWarehouseTransferService>(ctx).CreateAsync(new SaveTransferRequest
        {
            FromWarehouseId = from, ToWarehouseId = to, TransferDate = DateTime.Now, TransferNumber = number, StatusCode = "Draft",
            Items = [new TransferItem { ProductId = product, Quantity = 1 }]
        })).Status);
        var page = await OpenAsync(ctx, "/warehouse-transfers"); // the range ends today
        page.WaitForAssertion(() => Assert.Contains(number, page.Markup), TimeSpan.FromSeconds(10));

        Click(page, "PDF");
        // Decodes each captured download as Latin1 and looks for the transfer number in it,
        // matching any download call, not only the last.
        page.WaitForAssertion(() => Assert.Contains(ctx.JSInterop.Invocations, i => i.Identifier == "fileDownload.downloadFile"
            && System.Text.Encoding.Latin1.GetString((byte[])i.Arguments[0]!).Contains(number)), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Enviar_ahora_runs_a_schedule_saved_through_the_admin_api()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        // Saves a daily PDF schedule through the admin client before the page opens, so the grid
        // shows a row for it.
        var saved = await Service<IAdminScheduledReportClient>(ctx).SaveScheduledReportAsync(new ScheduledReportRequest
        {
            ReportName = "Ventas diarias", ReportType = "sales_summary", ExportFormat = "PDF", Recipients = "a@b.com", ScheduleType = "Daily"
        });
        Assert.True(saved.Status, saved.Message);

        var page = await OpenAsync(ctx, "/reports/scheduled-config");
        // Finds the tooltip whose text is "Enviar ahora" and clicks the button inside it, retrying
        // until it renders.
        page.WaitForAssertion(() => page.FindComponents<MudTooltip>().First(t => t.Instance.Text == "Enviar ahora").Find("button").Click(),
            TimeSpan.FromSeconds(10));
        // The expected date is today at a fixed offset of three hours behind UTC, in
        // day/month/year form. The row for the schedule must contain it after the send.
        var today = DateTime.UtcNow.AddHours(-3).ToString("dd/MM/yyyy");
        page.WaitForAssertion(() => Assert.Contains(today, page.FindAll("tr").Single(r => r.TextContent.Contains("Ventas diarias")).TextContent),
            TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Audit_lists_the_writes_with_their_user()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var province = ApiStandIn.Unique("Auditada");
        // Signs in before creating the province, so the write runs as "admin". The audit page must
        // then list a row holding both "admin" and "CREAR".
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        Assert.True((await Service<IAdminStateClient>(ctx).CreateStateAsync(new SaveStateRequest { Name = province })).Status);

        var page = await OpenAsync(ctx, "/audit");
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr"), r => r.TextContent.Contains("admin") && r.TextContent.Contains("CREAR")),
            TimeSpan.FromSeconds(10));
    }
}
