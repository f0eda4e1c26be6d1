/*
 * Drives the catalogue screens through the rendered Routes as an admin user. Each test signs in,
 * opens a route with Open and waits for its heading. It then usually runs Create and
 * EditAndDelete, which work the page's dialogs through CSS selectors and label text. Do runs every
 * find-and-click inside InvokeAsync and retries it under WaitForAssertion, so an element that has
 * not rendered yet only delays the step. The lookup helpers use Single, so a missing or repeated
 * match throws and is retried until Wait ends. The warehouse test first stores a state and a city
 * through the admin clients so its autocompletes have options.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Cities;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Desk.Components;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskCatalogPages;

/// <summary>The catalogue lists (products, price lists, IVA rates, points of sale, warehouses), used through Routes and MainLayout as admin.</summary>
public class DeskCatalogPagesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Bound on every retry loop in this class, including those inside Do.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Products_creates_shows_the_stock_edits_and_deletes_a_product()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/admin/products", "Productos");
        var name = ApiStandIn.Unique("Yerba");

        // Only the name is filled before saving.
        Create(routes, "Nuevo producto", () => Do(routes, () => Field(routes, "Nombre").Change(name)), name);

        // A product's first row button opens its per-warehouse stock dialog, which for a new
        // product holds the empty-stock message.
        Do(routes, () => Buttons(Row(routes, name))[0].Click());
        routes.WaitForAssertion(() => Assert.Contains("No hay stock configurado por depósito para este producto.", Dialog(routes).TextContent), Wait);
        // The dialog is closed first because Field and DialogButton search any open .mud-dialog.
        Do(routes, () => DialogButton(routes, "Cerrar").Click());

        EditAndDelete(routes, name, "Nombre");
    }

    [Fact]
    public async Task Product_form_without_a_name_shows_its_message_and_stays_open()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/admin/products", "Productos");

        // WaitForAssertion retries the Field lookup, which throws until the Nombre input exists.
        Do(routes, () => HeaderButton(routes, "Nuevo producto").Click());
        routes.WaitForAssertion(() => Field(routes, "Nombre"), Wait);
        // Saving with the name left empty.
        Do(routes, () => DialogButton(routes, "Guardar").Click());

        // The message is read from the dialog, so the form must still be open.
        routes.WaitForAssertion(() => Assert.Contains("El nombre es obligatorio", Dialog(routes).TextContent), Wait);
    }

    [Fact]
    public async Task PriceLists_creates_edits_and_deletes_a_list_and_links_to_its_items()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/admin/price-lists", "Listas de Precios");
        var name = ApiStandIn.Unique("Mayorista");

        Create(routes, "Nueva lista", () => Do(routes, () => Field(routes, "Nombre").Change(name)), name);
        // The list's row link points to its items page.
        Assert.EndsWith("/items", Row(routes, name).QuerySelector("a")!.GetAttribute("href"));

        EditAndDelete(routes, name, "Nombre");
    }

    [Fact]
    public async Task Ivas_creates_edits_and_deletes_a_rate()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/admin/ivas", "Alícuotas de IVA");
        var name = ApiStandIn.Unique("IVA");

        Create(routes, "Nueva alícuota", () =>
        {
            // Next excludes its upper bound, so the code lies between 1000 and 99999.
            Do(routes, () => Field(routes, "Código ID").Change(Random.Shared.Next(1000, 100000).ToString()));
            Do(routes, () => Field(routes, "Nombre / Tasa").Change(name));
        }, name);

        EditAndDelete(routes, name, "Nombre / Tasa");
    }

    [Fact]
    public async Task PointsOfSale_creates_edits_and_deletes_a_point_of_sale()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/admin/point-of-sale", "Puntos de Venta");
        var name = ApiStandIn.Unique("Caja");

        Create(routes, "Nuevo punto de venta", () =>
        {
            Do(routes, () => Field(routes, "N° Puesto").Change("7"));
            Do(routes, () => Field(routes, "Nombre / Descripción").Change(name));
            Do(routes, () => Field(routes, "Hardware ID (Equipo físico)").Change("PC-CAJA-7"));
        }, name);

        EditAndDelete(routes, name, "Nombre / Descripción");
    }

    [Fact]
    public async Task Warehouses_creates_configures_edits_and_deletes_a_warehouse()
    {
        await using var ctx = await SignedInAsync();
        var state = ApiStandIn.Unique("Provincia");
        var city = ApiStandIn.Unique("Ciudad");
        // The state and city must exist before the warehouse form loads, so the Provincia and
        // Ciudad autocompletes can offer them.
        var stateId = (await ctx.Services.GetRequiredService<IAdminStateClient>().CreateStateAsync(new SaveStateRequest { Name = state })).Data!.EntityId;
        await ctx.Services.GetRequiredService<IAdminCityClient>().CreateCityAsync(new SaveCityRequest { StateId = stateId, Name = city });
        var routes = Open(ctx, "/warehouses", "Depósitos");
        var name = ApiStandIn.Unique("Depósito");

        Create(routes, "Nuevo depósito", () =>
        {
            Do(routes, () => Field(routes, "Nombre").Change(name));
            Do(routes, () => Field(routes, "Dirección").Change("Av. Colón 1234"));
            Do(routes, () => Field(routes, "Teléfono").Change("3514000000"));
            Do(routes, () => Field(routes, "Email").Change("deposito@example.com"));
            // Provincia is picked before Ciudad; Pick waits until a field is no longer disabled.
            Pick(routes, "Provincia", state);
            Pick(routes, "Ciudad", city);
        }, name);

        // The first row button opens the minimum-stock dialog, whose title carries the warehouse
        // name.
        Do(routes, () => Buttons(Row(routes, name))[0].Click());
        routes.WaitForAssertion(() => Assert.Contains($"Stock Mínimo por Depósito - {name}", Dialog(routes).TextContent), Wait);
        Do(routes, () => DialogButton(routes, "Cancelar").Click());

        // The extra check confirms that the edit form loads the saved city.
        EditAndDelete(routes, name, "Nombre", () => Assert.Equal(city, Field(routes, "Ciudad").GetAttribute("value")));
    }

    private async Task<BunitContext> SignedInAsync()
    {
        // The context is returned undisposed; the calling test owns it and disposes it with await
        // using.
        var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        return ctx;
    }

    /// <summary>Goes to the route as the program does and waits for the screen's heading.</summary>
    internal static IRenderedComponent<Routes> Open(BunitContext ctx, string route, string heading)
    {
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(route);
        var routes = ctx.Render<Routes>();
        // Finding the heading proves the route rendered its screen, not only the layout.
        routes.WaitForAssertion(() => Assert.Contains(heading, routes.Find("h1.header-title").TextContent), Wait);
        return routes;
    }

    /// <summary>New, fill, save: the dialog closes and the grid shows the row.</summary>
    private static void Create(IRenderedComponent<Routes> routes, string newButton, Action fill, string name)
    {
        Do(routes, () => HeaderButton(routes, newButton).Click());
        // Dialog throws until a .mud-dialog exists, so this waits for the form to open.
        routes.WaitForAssertion(() => Assert.NotNull(Dialog(routes)), Wait);
        fill();
        Do(routes, () => DialogButton(routes, "Guardar").Click());
        // Saving counts only once no dialog is left and Row finds exactly one row with the name.
        routes.WaitForAssertion(() => { Assert.Empty(routes.FindAll(".mud-dialog")); Row(routes, name); }, Wait);
    }

    /// <summary>Edit (the row's next to last button) renames the row; delete (its last) and confirm takes it away.</summary>
    private static void EditAndDelete(IRenderedComponent<Routes> routes, string name, string nameLabel, Action? loaded = null)
    {
        // Edit is the row's second-to-last button, whatever number of buttons comes before it.
        Do(routes, () => Buttons(Row(routes, name))[^2].Click());
        // Waits until the form shows the current name, so the change below replaces loaded data.
        routes.WaitForAssertion(() => { Assert.Equal(name, Field(routes, nameLabel).GetAttribute("value")); loaded?.Invoke(); }, Wait);
        // The renamed value still contains the old name, but the old row no longer exists after
        // saving, so Row(renamed) matches one row.
        var renamed = name + " bis";
        Do(routes, () => Field(routes, nameLabel).Change(renamed));
        Do(routes, () => DialogButton(routes, "Guardar").Click());
        routes.WaitForAssertion(() => { Assert.Empty(routes.FindAll(".mud-dialog")); Row(routes, renamed); }, Wait);

        // The last button asks for confirmation before deleting.
        Do(routes, () => Buttons(Row(routes, renamed))[^1].Click());
        routes.WaitForAssertion(() => Assert.Contains("¿Está seguro", Dialog(routes).TextContent), Wait);
        Do(routes, () => DialogButton(routes, "Eliminar").Click());
        // Checks every tr, not only grid rows, so no row anywhere on the page still shows the
        // name.
        routes.WaitForAssertion(() => Assert.DoesNotContain(routes.FindAll("tr"), tr => tr.TextContent.Contains(renamed)), Wait);
    }

    /// <summary>Types in an autocomplete of the dialog and picks the option.</summary>
    private static void Pick(IRenderedComponent<Routes> routes, string label, string option)
    {
        // Waits until the field is enabled before typing.
        routes.WaitForAssertion(() => Assert.False(Field(routes, label).HasAttribute("disabled")), Wait);
        // Input fires the input event that opens the option popover.
        Do(routes, () => Field(routes, label).Input(option));
        // Exactly one open option may contain the text.
        Do(routes, () => routes.FindAll(".mud-popover-open .mud-list-item").Single(e => e.TextContent.Contains(option)).Click());
        // The chosen option must end up as the input's value.
        routes.WaitForAssertion(() => Assert.Equal(option, Field(routes, label).GetAttribute("value")), Wait);
    }

    /// <summary>Finds and acts in one step on the renderer (the markup can change between the two), retrying until the element is there.</summary>
    internal static void Do(IRenderedComponent<Routes> routes, Action act) =>
        routes.WaitForAssertion(() => routes.InvokeAsync(act).GetAwaiter().GetResult(), Wait);

    /// <summary>
    /// Find throws when no dialog is open.
    /// </summary>
    private static IElement Dialog(IRenderedComponent<Routes> routes) => routes.Find(".mud-dialog");

    /// <summary>
    /// The label match is exact after trimming; controls without a label are skipped by the
    /// null-conditional.
    /// </summary>
    internal static IElement Field(IRenderedComponent<Routes> routes, string label) => routes.FindAll(".mud-dialog .mud-input-control")
        .Single(c => c.QuerySelector("label")?.TextContent.Trim() == label).QuerySelector("input")!;

    /// <summary>
    /// Matches the exact trimmed button text inside any open dialog.
    /// </summary>
    internal static IElement DialogButton(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll(".mud-dialog button").Single(b => b.TextContent.Trim() == text);

    /// <summary>
    /// Only buttons in the page header's action area are searched.
    /// </summary>
    internal static IElement HeaderButton(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll(".header-actions button").Single(b => b.TextContent.Trim() == text);

    /// <summary>
    /// Matches by substring, so Single throws if two grid rows contain the text; unique names keep
    /// matches to one row.
    /// </summary>
    internal static IElement Row(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll("tr.mud-table-row").Single(tr => tr.TextContent.Contains(text));

    /// <summary>
    /// Buttons are in document order, which is what the [0], [^2] and [^1] indexes used above rely
    /// on.
    /// </summary>
    internal static List<IElement> Buttons(IElement row) => row.QuerySelectorAll("button").ToList();
}
