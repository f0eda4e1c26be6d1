/*
 * Drives the company edit dialog and the licence page through the full Routes component in bUnit,
 * against the host of the shared ApiStandIn fixture. OpenCompaniesAsync signs in, stores a company
 * with an IVA, province, city and warehouse through the client services, and renders the companies
 * list. EditAsync then opens that company's dialog and switches to a tab, and SaveAsync saves and
 * waits for the dialog to close. Each round-trip test edits fields, saves, reopens the dialog and
 * reads the inputs again, so it checks what was stored and reloaded rather than what stayed in the
 * form. Field, Switch and Button find elements by their visible label text.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Cities;
using Syrilix.Admin.Models.Ivas;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.Tenant.Client.Services.Contract;
using Syrilix.Tenant.Models.Contract;
using Syrilix.Tests.DeskJobs;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskCompanyTabs;

/// <summary>The company dialog's security, e-commerce and ticket tabs, and the licence page's contract, through Routes and MainLayout.</summary>
public class DeskCompanyTabsTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper bound for every WaitForAssertion in this class. The dialogs load their data
    /// asynchronously, so each assertion is retried until it passes or this time runs out.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Resolves a client from the test context's container. GetRequiredService throws if the type
    /// isn't registered, so a missing registration fails the test at once.
    /// </summary>
    private static T Service<T>(BunitContext ctx) where T : notnull => ctx.Services.GetRequiredService<T>();

    /// <summary>Stores a company with what its data tab requires (IVA, province, city, warehouse) and opens the companies screen.</summary>
    private static async Task<(IRenderedComponent<Routes> Page, string Name, string City)> OpenCompaniesAsync(BunitContext ctx)
    {
        // Signs in before any service call or render, so that the calls and the rendered Routes
        // below run in a signed-in context.
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        // xUnit shares one ApiStandIn across all tests of the class. Unique names keep this
        // company and city apart from those that other tests store in the same host.
        var name = ApiStandIn.Unique("Firma");
        var city = ApiStandIn.Unique("Ciudad");
        var iva = await Service<IAdminIvaClient>(ctx).CreateIvaAsync(new SaveIvaRequest { Name = ApiStandIn.Unique("Responsable"), Client = true, Active = true });
        var state = await Service<IAdminStateClient>(ctx).CreateStateAsync(new SaveStateRequest { Name = ApiStandIn.Unique("Provincia") });
        // The city is tied to the province created just above. Data! expects every create call
        // here to have returned data.
        var cityId = await Service<IAdminCityClient>(ctx).CreateCityAsync(new SaveCityRequest { StateId = state.Data!.EntityId, Name = city });
        // Only the warehouse is kept; it becomes the company's default warehouse.
        var (_, warehouse) = await DeskStandInJobsTests.ProductAndWarehouseAsync(ctx, name);
        var saved = await Service<ICompanyService>(ctx).SaveCompanyAsync(new SaveCompanyRequest
        {
            Name = name, CUIT = "20123456786", IvaId = iva.Data!.EntityId, StateId = state.Data.EntityId, CityId = cityId.Data!.EntityId,
            DefaultWarehouseId = warehouse, Active = true
        });
        // Passes the response message as the failure text, so a rejected save explains itself.
        Assert.True(saved.Status, saved.Message);
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/admin/companies");
        var page = ctx.Render<Routes>();
        // The list loads asynchronously. Waiting until the new name is in the table body lets
        // EditAsync find the company's row.
        page.WaitForAssertion(() => Assert.Contains(name, page.Find("tbody").TextContent), Wait);
        return (page, name, city);
    }

    /// <summary>Opens the company's edit dialog, waits until it has loaded the company and its pickers, and goes to the tab.</summary>
    private static async Task EditAsync(IRenderedComponent<Routes> page, string name, string city, string tab)
    {
        // Finds the row and clicks its first button in one dispatcher call. Single throws if no
        // row, or more than one row, contains the name; the unique name prevents the second case.
        await Click(page, () => page.FindAll("tr.mud-table-row").Single(r => r.TextContent.Contains(name)).QuerySelectorAll("button")[0]);
        // The city input showing the company's city is taken as the sign that the dialog has
        // loaded the company and its pickers. A tab opened before this could show unloaded values.
        page.WaitForAssertion(() => Assert.Equal(city, Field(page, "Ciudad").GetAttribute("value")), Wait);
        await Click(page, () => page.FindAll(".mud-dialog .mud-tab").Single(t => t.TextContent.Trim() == tab));
    }

    private static async Task SaveAsync(IRenderedComponent<Routes> page)
    {
        // The button text must equal "Guardar" exactly, so "Guardar Zona" or "Guardar Banner"
        // never match; Last takes the final match.
        await Click(page, () => page.FindAll(".mud-dialog button").Last(b => b.TextContent.Trim() == "Guardar"));
        // The dialog closing is the sign that the save was accepted. A save that fails validation
        // leaves the dialog open, and this wait then times out.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".mud-dialog")), Wait);
    }

    /// <summary>The input of the dialog's field with that label.</summary>
    private static IElement Field(IRenderedComponent<Routes> page, string label) =>
        page.FindAll(".mud-dialog .mud-input-control").Last(c => c.QuerySelector("label")?.TextContent.Trim().TrimEnd('*').Trim() == label)
            .QuerySelector("input, textarea")!;

    /// <summary>The checkbox of the switch shown beside that text.</summary>
    private static IElement Switch(IRenderedComponent<Routes> page, string label) =>
        page.FindAll(".mud-dialog .switch-card, .mud-dialog .mud-switch").Last(s => s.TextContent.Trim() == label).QuerySelector("input")!;

    /// <summary>
    /// Searches the whole page, not only the dialog. Last takes the final button with exactly that
    /// text.
    /// </summary>
    private static IElement Button(IRenderedComponent<Routes> page, string text) =>
        page.FindAll("button").Last(b => b.TextContent.Trim() == text);

    /// <summary>Finds and clicks in one go, so that no render comes between.</summary>
    private static Task Click(IRenderedComponent<Routes> page, Func<IElement> find) => page.InvokeAsync(() => find().Click());

    [Fact]
    public async Task Security_tab_saves_the_password_policy_and_reads_it_back()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var (page, name, city) = await OpenCompaniesAsync(ctx);

        await EditAsync(page, name, city, "Seguridad");
        // Change raises the input's change event with "10", as a user would when committing a
        // typed value.
        await page.InvokeAsync(() => Field(page, "Largo Mínimo de Contraseña").Change("10"));
        await page.InvokeAsync(() => Switch(page, "Requerir Carácter Especial").Change(true));
        // The lock duration is a MudSelect, so the test opens its menu through the component
        // instance and then clicks an item in the open popover.
        var duration = page.FindComponents<MudSelect<string>>().Single(s => s.Instance.Label == "Duración del Bloqueo");
        await page.InvokeAsync(() => duration.Instance.OpenMenu());
        await Click(page, () => page.FindAll(".mud-popover-open .mud-list-item").Single(i => i.TextContent.Trim() == "1 Hora"));
        await SaveAsync(page);

        await EditAsync(page, name, city, "Seguridad");
        page.WaitForAssertion(() =>
        {
            Assert.Equal("10", Field(page, "Largo Mínimo de Contraseña").GetAttribute("value"));
            // The switch's input carries a checked attribute only when the reloaded policy has
            // that flag set.
            Assert.True(Switch(page, "Requerir Carácter Especial").HasAttribute("checked"));
            // The input reads "1 Hour" although the clicked option reads "1 Hora", so this checks
            // the select's stored value rather than the option's label.
            Assert.Equal("1 Hour", Field(page, "Duración del Bloqueo").GetAttribute("value"));
        }, Wait);
    }

    [Fact]
    public async Task Ecommerce_tab_saves_the_store_settings_and_a_shipping_zone()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var (page, name, city) = await OpenCompaniesAsync(ctx);
        var slug = ApiStandIn.Unique("tienda");
        var zone = ApiStandIn.Unique("Zona Centro");

        await EditAsync(page, name, city, "Tienda Online");
        // Waiting for the "Nueva Zona" button makes sure the store tab has rendered before its
        // fields are changed.
        page.WaitForAssertion(() => Button(page, "Nueva Zona"), Wait);
        await page.InvokeAsync(() => Switch(page, "Tienda Habilitada").Change(true));
        await page.InvokeAsync(() => Field(page, "Slug de la Tienda").Change(slug));
        await page.InvokeAsync(() => Field(page, "Título de Portada").Change("Ofertas de temporada"));
        await page.InvokeAsync(() => Field(page, "Descuento por Transferencia (%)").Change("10"));
        // The zone is created in its own form inside the dialog, with its own save button, before
        // the company itself is saved.
        await Click(page, () => Button(page, "Nueva Zona"));
        await page.InvokeAsync(() => Field(page, "Nombre de la Zona").Change(zone));
        await Click(page, () => Button(page, "Guardar Zona"));
        // The zone's name appearing in the dialog shows that the zone was saved and listed before
        // the company save.
        page.WaitForAssertion(() => Assert.Contains(zone, page.Find(".mud-dialog").TextContent), Wait);
        await SaveAsync(page);

        await EditAsync(page, name, city, "Tienda Online");
        page.WaitForAssertion(() =>
        {
            Assert.True(Switch(page, "Tienda Habilitada").HasAttribute("checked"));
            Assert.Equal(slug, Field(page, "Slug de la Tienda").GetAttribute("value"));
            Assert.Equal("Ofertas de temporada", Field(page, "Título de Portada").GetAttribute("value"));
            Assert.Equal("10", Field(page, "Descuento por Transferencia (%)").GetAttribute("value"));
            // After reopening, the zone is still listed, so it came back with the company.
            Assert.Contains(zone, page.Find(".mud-dialog").TextContent);
        }, Wait);
    }

    [Fact]
    public async Task Ecommerce_tab_banner_without_an_image_shows_its_message_and_saves_nothing()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var (page, name, city) = await OpenCompaniesAsync(ctx);

        await EditAsync(page, name, city, "Tienda Online");
        await Click(page, () => Button(page, "Nuevo Banner"));
        await page.InvokeAsync(() => Field(page, "Título del Banner").Change("Liquidación"));
        await Click(page, () => Button(page, "Guardar Banner"));

        // With a title but no image, the banner form shows this message instead of saving.
        page.WaitForAssertion(() => Assert.Contains("Debe ingresar o subir una imagen para el banner.", page.Markup), Wait);
        // Checks that the host's ERP state reports nothing for "company/store-banners" once the
        // message has appeared.
        Assert.False(stub.Host.State.Erp.Has("company/store-banners"));
    }

    [Fact]
    public async Task Ticket_tab_template_editor_saves_the_template_with_a_placeholder()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var (page, name, city) = await OpenCompaniesAsync(ctx);

        await EditAsync(page, name, city, "Ticket");
        await page.InvokeAsync(() => Field(page, "Plantilla del Ticket").Change("TOTAL A PAGAR: "));
        // Clicking the {{Total}} chip adds that placeholder to the template, so "TOTAL A PAGAR: "
        // becomes "TOTAL A PAGAR: {{Total}}".
        await Click(page, () => page.FindAll(".mud-dialog .mud-chip").First(c => c.TextContent.Trim() == "{{Total}}"));
        page.WaitForAssertion(() => Assert.Equal("TOTAL A PAGAR: {{Total}}", Field(page, "Plantilla del Ticket").GetAttribute("value")), Wait);
        await SaveAsync(page);

        await EditAsync(page, name, city, "Ticket");
        // The placeholder stays unexpanded in the stored template.
        page.WaitForAssertion(() => Assert.Equal("TOTAL A PAGAR: {{Total}}", Field(page, "Plantilla del Ticket").GetAttribute("value")), Wait);
    }

    [Fact]
    public async Task Licence_page_shows_the_plan_contract()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var title = ApiStandIn.Unique("Contrato Plan Pyme");
        // The contract is saved for a newly generated plan id, so it can't collide with a contract
        // from another test.
        Assert.True((await Service<IContractClientService>(ctx).SaveContractForPlanAsync(new SavePlanContractRequest
        {
            PlanId = Guid.NewGuid(), AppCode = "ERP", TermsVersion = "2.1", ContractTitle = title,
            ContractBodyHtml = "<p>El licenciatario usa el sistema en sus equipos.</p>"
        })).Status);
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/system/license");
        var page = ctx.Render<Routes>();

        // Waits until the licence page has loaded enough to show the "Ver Contrato" button.
        page.WaitForAssertion(() => Button(page, "Ver Contrato"), Wait);
        await Click(page, () => Button(page, "Ver Contrato"));
        page.WaitForAssertion(() =>
        {
            var dialog = page.Find(".contract-viewer-dialog").TextContent;
            Assert.Contains(title, dialog);
            // The viewer shows AppCode and TermsVersion in the form "ERP - v2.1", built from "ERP"
            // and "2.1" in the saved request.
            Assert.Contains("ERP - v2.1", dialog);
            Assert.Contains("El licenciatario usa el sistema en sus equipos.", dialog);
        }, Wait);
    }
}
