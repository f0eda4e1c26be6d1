/*
 * Drives the clients, providers and purchases list screens through Routes as a signed-in admin.
 * Each test seeds its data with unique names, either by a direct POST or through the program's own
 * client services. It then works the list, dialogs and row buttons and waits on the markup after
 * each step. The private helpers locate elements by visible text: Field finds a labelled input,
 * ButtonNamed a button, RowButtons a grid row's action buttons and Pick an autocomplete choice.
 * Every element lookup and its click run in a single dispatcher call.
 */
using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Cities;
using Syrilix.Admin.Models.Ivas;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.Shared.Models;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskPages;

/// <summary>The clients, providers and purchases screens, driven as a user does behind the gate, through Routes and MainLayout.</summary>
public class DeskPartnersPagesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper bound for each WaitForAssertion in these tests.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Clients_list_finds_a_client_opens_its_account_and_special_prices_and_deletes_it()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var name = ApiStandIn.Unique("Cliente");
        // Seeds the client with a plain HttpClient POST to the ERP API. EnsureSuccessStatusCode
        // stops the test right away if seeding fails.
        using (var api = new HttpClient())
        {
            (await api.PostAsJsonAsync(stub.Host.ErpUrl + "api/clients",
                new { clientId = (Guid?)null, name, cuitOrCuil = "20-30111222-3", email = "cliente@demo.com.ar", active = true })).EnsureSuccessStatusCode();
        }
        var routes = Open(ctx, "/admin/clients");

        // The search box has no label, so it is found by its placeholder. Input raises the input
        // event the field listens to.
        await routes.InvokeAsync(() => Field(routes, "Buscar por Nombre", placeholder: true).Input(name));
        await Click(routes, () => ButtonNamed(routes, "Buscar"));
        // Exactly one row must contain the unique name, which also confirms the search filtered
        // the list.
        routes.WaitForAssertion(() => Assert.Single(routes.FindAll("tr.mud-table-row"), r => r.TextContent.Contains(name)), Wait);
        // The id is read back through the service so the navigation paths below can be checked
        // exactly.
        var clientId = (await ctx.Services.GetRequiredService<IClientService>().SearchClientsAsync(new() { Name = name })).Data!.Items.Single().ClientId;

        // The row's first action button opens the customer account, whose page shows "Nuevo
        // Cobro".
        await Click(routes, () => RowButtons(routes, name)[0]);
        routes.WaitForAssertion(() => Assert.Contains("Nuevo Cobro", routes.Markup), Wait);
        Assert.Equal($"/finance/customer-account/{clientId}", DeskShellTests.Path(ctx));
        await Click(routes, () => ButtonNamed(routes, "Volver"));
        routes.WaitForAssertion(() => Assert.Contains(name, routes.Markup), Wait);

        // The second action button opens the client's special prices.
        await Click(routes, () => RowButtons(routes, name)[1]);
        routes.WaitForAssertion(() => Assert.Contains("Precios Especiales por Cliente", routes.Markup), Wait);
        Assert.Equal($"/admin/clients/{clientId}/special-prices", DeskShellTests.Path(ctx));

        // Navigation goes through the dispatcher because it triggers a render.
        await routes.InvokeAsync(() => ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/admin/clients"));
        routes.WaitForAssertion(() => Assert.Contains(name, routes.Markup), Wait);
        // The third action button deletes the client, which goes through the confirmation dialog.
        await Click(routes, () => RowButtons(routes, name)[2]);
        await ConfirmDelete(routes);
        routes.WaitForAssertion(() => Assert.DoesNotContain(name, routes.Markup), Wait);
    }

    [Fact]
    public async Task Providers_list_creates_a_provider_after_the_missing_name_edits_it_and_deletes_it()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var iva = ApiStandIn.Unique("Responsable");
        var state = ApiStandIn.Unique("Provincia");
        var city = ApiStandIn.Unique("Ciudad");
        // Seeds an IVA condition marked for providers, a state, and a city under that state's id.
        // Their unique names give each autocomplete exactly one clear match.
        Assert.True((await ctx.Services.GetRequiredService<IAdminIvaClient>().CreateIvaAsync(new SaveIvaRequest { Name = iva, Provider = true, Active = true })).Status);
        var stateId = (await ctx.Services.GetRequiredService<IAdminStateClient>().CreateStateAsync(new SaveStateRequest { Name = state })).Data!.EntityId;
        Assert.True((await ctx.Services.GetRequiredService<IAdminCityClient>().CreateCityAsync(new SaveCityRequest { StateId = stateId, Name = city })).Status);
        var routes = Open(ctx, "/admin/providers");
        var name = ApiStandIn.Unique("Proveedor");

        await Click(routes, () => ButtonNamed(routes, "Nuevo Proveedor"));
        // ButtonNamed throws until the button exists, so this waits for the new-provider dialog to
        // render.
        routes.WaitForAssertion(() => ButtonNamed(routes, "Guardar"), Wait);
        // Saving with an empty form must keep the dialog open and show the missing-name error.
        await Click(routes, () => ButtonNamed(routes, "Guardar"));
        routes.WaitForAssertion(() => Assert.Contains("El nombre es obligatorio.", routes.Find(".mud-dialog").TextContent), Wait);

        await routes.InvokeAsync(() => Field(routes, "Nombre / Razón Social").Change(name));
        await routes.InvokeAsync(() => Field(routes, "CUIT").Change("30-71234567-8"));
        await routes.InvokeAsync(() => Field(routes, "Dirección").Change("Av. Colón 1234"));
        await Pick(routes, "Condición IVA", iva);
        await Pick(routes, "Provincia", state);
        await Pick(routes, "Ciudad", city);
        await Click(routes, () => ButtonNamed(routes, "Guardar"));
        // The new row must show both the name and the CUIT typed above.
        routes.WaitForAssertion(() => Assert.Single(routes.FindAll("tr.mud-table-row"), r => r.TextContent.Contains(name) && r.TextContent.Contains("30-71234567-8")), Wait);

        await Click(routes, () => RowButtons(routes, name)[0]);
        routes.WaitForAssertion(() => // the dialog has loaded the provider and its pickers
        {
            Assert.Equal(name, Field(routes, "Nombre / Razón Social").GetAttribute("value"));
            Assert.Equal(city, Field(routes, "Ciudad").GetAttribute("value"));
            Assert.Equal(iva, Field(routes, "Condición IVA").GetAttribute("value"));
        }, Wait);
        await routes.InvokeAsync(() => Field(routes, "Nombre / Razón Social").Change(name + " SRL"));
        await Click(routes, () => ButtonNamed(routes, "Guardar"));
        // The grid body must now show the edited name.
        routes.WaitForAssertion(() => Assert.Contains(name + " SRL", routes.Find("tbody").TextContent), Wait);

        // RowButtons still finds the row because the new name starts with the old one. The second
        // action button deletes the provider.
        await Click(routes, () => RowButtons(routes, name)[1]);
        await ConfirmDelete(routes);
        // This covers the edited name as well, since it contains the original.
        routes.WaitForAssertion(() => Assert.DoesNotContain(name, routes.Markup), Wait);
    }

    [Fact]
    public async Task Purchases_list_creates_a_purchase_edits_it_and_prints_its_receipt()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var provider = ApiStandIn.Unique("Distribuidora");
        var product = ApiStandIn.Unique("Yerba");
        Assert.True((await ctx.Services.GetRequiredService<IProviderService>().CreateProviderAsync(new SaveProviderRequest { Name = provider, Cuit = "30-70000001-5", Active = true })).Status);
        Assert.True((await ctx.Services.GetRequiredService<IProductService>().CreateProductAsync(new SaveProductRequest { Name = product, Price = 2500m, Active = true })).Status);
        var routes = Open(ctx, "/purchases");
        // A unique invoice number keeps the row lookups below unambiguous across runs.
        var number = ApiStandIn.Unique("0001");
        // The expected total is 2500 formatted as N2 in the current culture, to match the text
        // shown in the dialog and the list.
        var amount = 2500m.ToString("N2");

        await Click(routes, () => ButtonNamed(routes, "Nueva Compra"));
        // Waits for the purchase dialog, which is ready once its add-line button renders.
        routes.WaitForAssertion(() => ButtonNamed(routes, "Agregar Producto"), Wait);
        await Pick(routes, "Proveedor", provider);
        await routes.InvokeAsync(() => Field(routes, "Número de Factura").Change(number));
        await Click(routes, () => ButtonNamed(routes, "Agregar Producto"));
        await Pick(routes, "Producto", product);
        // The price cell is found by the data-label attribute of its column.
        await routes.InvokeAsync(() => routes.Find("td[data-label='Precio Unitario'] input").Change("2500"));
        routes.WaitForAssertion(() => Assert.Contains(amount, routes.Find(".mud-dialog table").TextContent), Wait);
        await Click(routes, () => ButtonNamed(routes, "Guardar"));
        routes.WaitForAssertion(() => Assert.Single(routes.FindAll("tr.mud-table-row"),
            r => r.TextContent.Contains(number) && r.TextContent.Contains(provider) && r.TextContent.Contains(amount)), Wait);

        // The first action button opens the purchase for editing.
        await Click(routes, () => RowButtons(routes, number)[0]);
        routes.WaitForAssertion(() => // the dialog has loaded the purchase and its lines
        {
            Assert.Equal(number, Field(routes, "Número de Factura").GetAttribute("value"));
            Assert.Contains(provider, Field(routes, "Proveedor").GetAttribute("value"));
            Assert.Contains(amount, routes.Find(".mud-dialog table").TextContent);
        }, Wait);
        // Appending "9" gives a number that still contains the original, so the edited row is
        // still found by RowButtons.
        await routes.InvokeAsync(() => Field(routes, "Número de Factura").Change(number + "9"));
        await Click(routes, () => ButtonNamed(routes, "Guardar"));
        routes.WaitForAssertion(() => Assert.Contains(number + "9", routes.Find("tbody").TextContent), Wait);

        // The second action button opens the printable receipt dialog.
        await Click(routes, () => RowButtons(routes, number + "9")[1]);
        routes.WaitForAssertion(() =>
        {
            var receipt = routes.Find(".purchase-print-dialog").TextContent;
            Assert.Contains("Constancia de Recepción de Compra", receipt);
            Assert.Contains(provider, receipt);
            Assert.Contains(amount, receipt);
        }, Wait);
    }

    /// <summary>Goes to the route behind the login and renders the program's Routes there.</summary>
    private static IRenderedComponent<Routes> Open(BunitContext ctx, string route)
    {
        // Navigation happens before the render, so the router opens the route directly. The wait
        // on a table container ensures the list screen has loaded.
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(route);
        var routes = ctx.Render<Routes>();
        routes.WaitForAssertion(() => Assert.NotEmpty(routes.FindAll(".mud-table-container")), Wait);
        return routes;
    }

    /// <summary>The input of the field with that label (or placeholder).</summary>
    private static IElement Field(IRenderedComponent<Routes> routes, string label, bool placeholder = false) => placeholder
        ? routes.Find($"input[placeholder='{label}']")
        : routes.FindAll(".mud-input-control").Last(c => c.QuerySelector("label")?.TextContent.Trim().TrimEnd('*').Trim() == label).QuerySelector("input")!;

    private static IElement ButtonNamed(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll("button").Last(b => b.TextContent.Trim() == text);

    /// <summary>The action buttons of the grid row showing that text.</summary>
    private static List<IElement> RowButtons(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll("tr.mud-table-row").Single(r => r.TextContent.Contains(text)).QuerySelectorAll("button").ToList();

    /// <summary>Types into an autocomplete and chooses the offered item.</summary>
    private static async Task Pick(IRenderedComponent<Routes> routes, string label, string text)
    {
        // Focus and Input are separate dispatcher calls. The wait then holds until the open
        // popover lists an item containing the text, and the first such item is clicked.
        await routes.InvokeAsync(() => Field(routes, label).Focus());
        await routes.InvokeAsync(() => Field(routes, label).Input(text));
        routes.WaitForAssertion(() => Assert.Contains(routes.FindAll(".mud-popover-open .mud-list-item"), i => i.TextContent.Contains(text)), Wait);
        await Click(routes, () => routes.FindAll(".mud-popover-open .mud-list-item").First(i => i.TextContent.Contains(text)));
    }

    private static async Task ConfirmDelete(IRenderedComponent<Routes> routes)
    {
        // Waits for the confirmation text, then clicks the last dialog button whose text contains
        // "Eliminar".
        routes.WaitForAssertion(() => Assert.Contains("¿Está seguro", routes.Find(".mud-dialog").TextContent), Wait);
        await Click(routes, () => routes.FindAll(".mud-dialog button").Last(b => b.TextContent.Contains("Eliminar")));
    }

    /// <summary>Finds and clicks in one go, so that no render comes between.</summary>
    private static Task Click(IRenderedComponent<Routes> routes, Func<IElement> find) => routes.InvokeAsync(() => find().Click());
}
