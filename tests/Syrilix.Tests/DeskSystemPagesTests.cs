using System.Text.Json;
using AngleSharp.Dom;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Desk.Components;
using Syrilix.Tests.DeskShell;
using static Syrilix.Tests.DeskCatalogPages.DeskCatalogPagesTests;

namespace Syrilix.Tests.DeskPages;

/// <summary>The system log and the backups screen, used through Routes and MainLayout as admin.</summary>
public class DeskSystemPagesTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Longer than the stock tests' wait, since these screens go through dialogs and snackbars.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Logs_finds_a_write_and_its_details_show_the_saved_json()
    {
        // A unique state name gives a fresh log entry that the search below can single out.
        await using var ctx = await SignedInAsync();
        var province = ApiStandIn.Unique("Provincia");
        Assert.True((await ctx.Services.GetRequiredService<IAdminStateClient>().CreateStateAsync(new SaveStateRequest { Name = province })).Status);
        var routes = Open(ctx, "/logs", "Logs del Sistema");

        // Change fires the field's change event, which is what applies the search term.
        Do(routes, () => Input(routes, "Buscar").Change(province));
        routes.WaitForAssertion(() => Row(routes, "ADDED states"), Wait);
        Do(routes, () => Row(routes, "ADDED states").QuerySelector("button")!.Click());

        routes.WaitForAssertion(() => Assert.Contains("Información del Log", routes.Find(".mud-dialog").TextContent), Wait);
        // Of the dialog's textareas, only the one whose value starts with '{' holds the saved
        // JSON; Single demands exactly one. A textarea without a value attribute counts as empty
        // text.
        var shown = routes.FindAll(".mud-dialog textarea").Select(t => t.GetAttribute("value") ?? "").Single(t => t.StartsWith('{'));
        // The saved entity's JSON uses a lowercase "name" property holding the state name.
        Assert.Equal(province, JsonDocument.Parse(shown).RootElement.GetProperty("name").GetString());
    }

    [Fact]
    public async Task Backup_is_made_into_the_chosen_folder_listed_and_restored()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/backup", "Copias de Seguridad");
        // A unique folder under the temp path keeps runs from listing each other's backups.
        var folder = Path.Combine(Path.GetTempPath(), ApiStandIn.Unique("backups"));

        // The folder picker falls back to a dialog asking for the path to be typed.
        Do(routes, () => Button(routes, "Seleccionar carpeta").Click());
        routes.WaitForAssertion(() => Assert.Contains("Ingrese la ruta manualmente", routes.Find(".mud-dialog").TextContent), Wait);
        Do(routes, () => Input(routes, "Ruta").Input(folder));
        Do(routes, () => Button(routes, "Aceptar").Click());
        // Accepting closes the dialog and copies the typed path into the "Carpeta de destino"
        // field.
        routes.WaitForAssertion(() => { Assert.Empty(routes.FindAll(".mud-dialog")); Assert.Equal(folder, Input(routes, "Carpeta de destino").GetAttribute("value")); }, Wait);

        // "Ingresar ruta" opens a second dialog prefilled with the current folder; accepting it
        // keeps the same path.
        Do(routes, () => Button(routes, "Ingresar ruta").Click());
        routes.WaitForAssertion(() => Assert.Equal(folder, Input(routes, "Ruta de la carpeta").GetAttribute("value")), Wait);
        Do(routes, () => Button(routes, "Aceptar").Click());
        routes.WaitForAssertion(() => Assert.Empty(routes.FindAll(".mud-dialog")), Wait);

        Do(routes, () => Button(routes, "Crear backup").Click());
        routes.WaitForAssertion(() => Assert.Contains(Snackbars(routes), s => s.Contains($"Backup creado en {folder}")), Wait);
        // The new file is listed with a name of backup_, eight digits, an underscore, six digits
        // and .json.
        routes.WaitForAssertion(() => Assert.Matches(@"backup_\d{8}_\d{6}\.json", Row(routes, "backup_").TextContent), Wait);

        // The listed backup's first button restores it; success shows a snackbar mentioning
        // "restaurado".
        Do(routes, () => Row(routes, "backup_").QuerySelector("button")!.Click());
        routes.WaitForAssertion(() => Assert.Contains(Snackbars(routes), s => s.Contains("restaurado")), Wait);
    }

    [Fact]
    public async Task Backup_without_a_folder_shows_its_message()
    {
        await using var ctx = await SignedInAsync();
        var routes = Open(ctx, "/backup", "Copias de Seguridad");

        Do(routes, () => Button(routes, "Crear backup").Click());

        routes.WaitForAssertion(() => Assert.Contains("Seleccione la carpeta donde se guardará el backup.", Snackbars(routes)), Wait);
        // Checked right after the message appears: no backup row is listed.
        Assert.DoesNotContain(routes.FindAll("tr.mud-table-row"), r => r.TextContent.Contains("backup_"));
    }

    /// <summary>
    /// The caller owns the returned context and disposes it with await using.
    /// </summary>
    private async Task<BunitContext> SignedInAsync()
    {
        var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        return ctx;
    }

    /// <summary>
    /// Matches the trimmed label text exactly. Single throws if no field or several fields carry
    /// that label, and the null-forgiving input lookup assumes the control has one.
    /// </summary>
    private static IElement Input(IRenderedComponent<Routes> routes, string label) => routes.FindAll(".mud-input-control")
        .Single(c => c.QuerySelector("label")?.TextContent.Trim() == label).QuerySelector("input")!;

    /// <summary>
    /// Exact trimmed text, so a button whose text only contains the given words doesn't match.
    /// </summary>
    private static IElement Button(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll("button").Single(b => b.TextContent.Trim() == text);

    /// <summary>
    /// Texts are trimmed, so callers can match a whole message or search inside one.
    /// </summary>
    private static List<string> Snackbars(IRenderedComponent<Routes> routes) =>
        routes.FindAll(".mud-snackbar").Select(s => s.TextContent.Trim()).ToList();
}
