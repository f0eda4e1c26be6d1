/*
 * Covers pastry orders (taking one with a deposit, completing and delivering it, cancelling one,
 * and rejecting one without a product), creating a formula ingredient on the fly, and a serial
 * number's trace. Data is seeded through the program's services with unique names. OpenAsync,
 * Click, Input, Pick and Service come through the static using of DeskSlipsTests. The local
 * helpers find grid rows by text, row buttons by their SVG icon, and selects and numeric fields by
 * their component Label.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Units;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.Category;
using Syrilix.ERP.Models.Admin.Mark;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Production.PastryOrder;
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskSlips.DeskSlipsTests;

namespace Syrilix.Tests.DeskPastry;

/// <summary>Pastry orders, the quick product of a formula and a serial's trace, through Routes and MainLayout as a user meets them.</summary>
public class DeskPastryPagesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper bound for each WaitForAssertion here.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>The icon button with that icon (its last path) in the grid row holding the text.</summary>
    private static void ClickInRow(IRenderedComponent<Routes> page, string rowText, string icon) =>
        page.WaitForAssertion(() => IconButton(page.FindAll("tr").Single(r => r.TextContent.Contains(rowText)), icon).Click(), Wait);

    /// <summary>
    /// MudBlazor icons are SVG markup strings. A button matches when the d attribute of its last
    /// path appears in the icon as d="…". First throws if no button matches.
    /// </summary>
    private static IElement IconButton(IElement scope, string icon) =>
        scope.QuerySelectorAll("button").First(b => icon.Contains($"d=\"{b.QuerySelectorAll("path").LastOrDefault()?.GetAttribute("d")}\""));

    /// <summary>Types the text into the dialog's autocomplete with that label (at once, while it renders) and picks the match.</summary>
    private static async Task PickAsync(IRenderedComponent<Routes> page, string label, string text)
    {
        // Focusing is retried until the dialog's autocomplete has rendered; typing is then a
        // separate dispatcher call before Pick chooses the match.
        page.WaitForAssertion(() => Input(page, ".mud-dialog", label).Focus(), Wait);
        await page.InvokeAsync(() => Input(page, ".mud-dialog", label).Input(text));
        Pick(page, text);
    }

    private static async Task SelectAsync(IRenderedComponent<Routes> page, string label, string option)
    {
        IRenderedComponent<MudSelect<Guid?>>? select = null;
        // The select is captured inside the wait, so it is only assigned once exactly one select
        // with that Label exists.
        page.WaitForAssertion(() => select = page.FindComponents<MudSelect<Guid?>>().Single(s => s.Instance.Label == label), Wait);
        await page.InvokeAsync(() => select!.Instance.OpenMenu());
        Pick(page, option);
    }

    /// <summary>
    /// Reads the component's Value instead of its text, so the check does not depend on how the
    /// number is formatted.
    /// </summary>
    private static void WaitForNumber(IRenderedComponent<Routes> page, string label, decimal value) =>
        page.WaitForAssertion(() => Assert.Equal(value, page.FindComponents<MudNumericField<decimal>>().Single(f => f.Instance.Label == label).Instance.Value), Wait);

    private static string Row(IRenderedComponent<Routes> page, string text) =>
        page.FindAll("tr").Single(r => r.TextContent.Contains(text)).TextContent;

    private static async Task<(Guid Id, string Name)> ProductAsync(BunitContext ctx, decimal price)
    {
        var name = ApiStandIn.Unique("Torta");
        // The product type is given so the product is a finished product. The returned id and name
        // let callers pick the product by name and also use its id.
        var product = await Service<IProductService>(ctx).CreateProductAsync(new SaveProductRequest { Name = name, Price = price, ProductTypeCode = "FinishedProduct", Active = true });
        Assert.True(product.Status, product.Message);
        return (product.Data!.EntityId, name);
    }

    [Fact]
    public async Task Pastry_order_is_taken_with_its_deposit_then_completed_and_delivered()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var page = await OpenAsync(ctx, "/production/pastry-orders");
        var (_, cake) = await ProductAsync(ctx, 1234.5m);

        Click(page, "Nuevo Encargo");
        await PickAsync(page, "Seleccionar Producto", cake);
        // The agreed total follows the chosen product's price of 1234.5.
        WaitForNumber(page, "Monto Total Pactado", 1234.5m);
        await page.InvokeAsync(() => Input(page, ".mud-dialog", "Seña / Anticipo").Change("500"));
        await SelectAsync(page, "Medio de Pago de la Seña", "Efectivo");
        Click(page, "Guardar Encargo", ".mud-dialog");

        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".mud-dialog")), Wait);
        // The order is found by its unusual total among the first 100. Single fails if another
        // order has the same amount.
        var order = (await Service<IPastryOrderService>(ctx).SearchPastryOrdersAsync(new SearchPastryOrderRequest { PageSize = 100 })).Data!.Items
            .Single(o => o.TotalAmount == 1234.5m);
        Assert.Equal(500m, order.DepositAmount);
        page.WaitForAssertion(() => Assert.Contains("Pendiente", Row(page, order.OrderNumber)), Wait);

        ClickInRow(page, order.OrderNumber, Icons.Material.Filled.CheckCircle);
        // The balance to collect is 1234.5 − 500 = 734.5.
        WaitForNumber(page, "Cobrar Saldo Restante", 734.5m);
        await SelectAsync(page, "Medio de Pago del Saldo", "Efectivo");
        Click(page, "Finalizar y Entregar", ".mud-dialog");

        page.WaitForAssertion(() => Assert.Contains("Entregado", Row(page, order.OrderNumber)), Wait);
    }

    [Fact]
    public async Task Pastry_order_is_cancelled_from_its_row()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        // Created through the service with tomorrow's delivery date and a total of 9000. Its
        // number is read back so the row can be found.
        var created = await Service<IPastryOrderService>(ctx).CreateAsync(new CreatePastryOrderRequest { DeliveryDate = DateTime.Today.AddDays(1), TotalAmount = 9000 });
        var number = (await Service<IPastryOrderService>(ctx).GetPastryOrderAsync(created.Data)).Data!.OrderNumber;
        var page = await OpenAsync(ctx, "/production/pastry-orders");

        // The delete icon followed by Confirmar cancels the order, which leaves its row marked
        // Cancelado.
        ClickInRow(page, number, Icons.Material.Filled.Delete);
        Click(page, "Confirmar", ".mud-dialog");

        page.WaitForAssertion(() => Assert.Contains("Cancelado", Row(page, number)), Wait);
    }

    [Fact]
    public async Task Pastry_order_without_a_product_is_not_saved_and_says_why()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var page = await OpenAsync(ctx, "/production/pastry-orders");

        Click(page, "Nuevo Encargo");
        // Waits for the product field so that saving happens with the dialog fully rendered.
        page.WaitForAssertion(() => Assert.NotNull(Input(page, ".mud-dialog", "Seleccionar Producto")), Wait);
        Click(page, "Guardar Encargo", ".mud-dialog");

        page.WaitForAssertion(() => Assert.Contains("Debe seleccionar un producto para todos los renglones.", page.Markup), Wait);
        // The validation message shows and the dialog stays open.
        Assert.NotEmpty(page.FindAll(".mud-dialog"));
    }

    [Fact]
    public async Task Formula_ingredient_that_does_not_exist_yet_is_created_and_picked()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var page = await OpenAsync(ctx, "/production/formulas-legacy");
        var unit = ApiStandIn.Unique("Kilo");
        // Seeds a category, a mark and a unit with unique names. Only the unit is chosen by name
        // below.
        Assert.True((await Service<ICategoryService>(ctx).CreateCategoryAsync(new SaveCategoryRequest { Name = ApiStandIn.Unique("Insumos"), Active = true })).Status);
        Assert.True((await Service<IMarkService>(ctx).CreateMarkAsync(new SaveMarkRequest { Name = ApiStandIn.Unique("Genérica"), Active = true })).Status);
        Assert.True((await Service<IAdminUnitClient>(ctx).CreateUnitAsync(new SaveUnitRequest { Name = unit, Abbreviation = "kg" })).Status);
        var flour = ApiStandIn.Unique("Harina");

        Click(page, "Nueva Receta");
        Click(page, "Agregar Ingrediente", ".mud-dialog");
        // The add-circle icon in the dialog body opens a second dialog for a new ingredient.
        page.WaitForAssertion(() => IconButton(page.Find(".mud-dialog tbody"), Icons.Material.Filled.AddCircleOutline).Click(), Wait);
        page.WaitForAssertion(() => Input(page, ".mud-dialog", "Nombre del Insumo").Change(flour), Wait);
        await PickAsync(page, "Unidad de Medida", unit);
        // The new-ingredient dialog is the last one, and its last button is enabled once the name
        // and unit are filled; the wait holds until it is no longer disabled.
        page.WaitForAssertion(() => Assert.False(page.FindAll(".mud-dialog").Last().QuerySelectorAll("button").Last().HasAttribute("disabled")), Wait);
        await page.InvokeAsync(() => page.FindAll(".mud-dialog").Last().QuerySelectorAll("button").Last().Click());

        // Back to the single recipe dialog, where one input must now hold the new ingredient's
        // name.
        page.WaitForAssertion(() => Assert.Single(page.FindAll(".mud-dialog")), Wait);
        page.WaitForAssertion(() => Assert.Contains(page.FindAll(".mud-dialog input"), i => i.GetAttribute("value")?.Contains(flour) == true), Wait);
    }

    [Fact]
    public async Task Serial_trace_opens_from_its_row_with_its_status_changes()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var (product, drill) = await ProductAsync(ctx, 10);
        var serials = Service<ISerialNumberService>(ctx);
        var number = ApiStandIn.Unique("SN");
        // Created as Available and then moved to Sold, so the trace holds the creation entry and
        // one status change.
        var id = (await serials.CreateAsync(new SaveSerialNumberRequest { Number = number, ProductId = product, StatusCode = "Available", Active = true })).Data!.EntityId;
        Assert.True((await serials.UpdateStatusAsync(new UpdateSerialNumberStatusRequest { SerialNumberId = id, NewStatusCode = "Sold" })).Status);
        var page = await OpenAsync(ctx, "/stock/serials");

        // The Timeline icon in the serial's row opens its history dialog.
        ClickInRow(page, number, Icons.Material.Filled.Timeline);

        page.WaitForAssertion(() =>
        {
            var trace = page.Find(".mud-dialog").TextContent;
            Assert.Contains("Historial del Serial: " + number, trace);
            Assert.Contains("Producto: " + drill, trace);
            Assert.Contains("Estado Actual: Sold", trace);
            Assert.Contains("Alta del número de serie con estado Available.", trace);
            Assert.Contains("Estado: Available → Sold.", trace);
        }, Wait);
    }
}
