/*
 * Drives the client import screen as a user would, against the fixture's host. It signs in, opens
 * /admin/import, uploads a CSV under the wrong data type and goes back, picks Clientes, uploads
 * again and imports. It then fixes the one row that fails and resends it. The last check goes
 * through IClientService rather than the screen, so it shows that all three rows reached the API,
 * each with its own CUIT.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskPages;

/// <summary>The import screen, driven as a user does behind the gate, through Routes and MainLayout.</summary>
public class DeskImportPageTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper bound for each WaitForAssertion, since renders and API round trips finish
    /// asynchronously.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task Import_screen_imports_clients_from_a_csv_shows_the_failed_row_and_resends_it_corrected()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        var (first, second, corrected) = (ApiStandIn.Unique("Cliente"), ApiStandIn.Unique("Cliente"), ApiStandIn.Unique("Cliente"));
        // The file is semicolon-separated with a header row. The third data row has an empty Name,
        // which makes it the only row expected to fail: two rows save and one is offered for
        // correction.
        var csv = $"Name;CuitOrCuil;IvaName;Email\n{first};20-30111222-3;Responsable Inscripto;uno@demo.com.ar\n"
            + $"{second};27-28999888-4;Consumidor Final;dos@demo.com.ar\n;30-71234567-8;Monotributo;tres@demo.com.ar\n";
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo("/admin/import");
        var routes = ctx.Render<Routes>();
        routes.WaitForAssertion(() => Assert.Contains("¿Qué tipo de datos deseas importar?", routes.Markup), Wait);

        Upload(routes, csv); // with products picked, the first definition
        // Under the default type the upload only produces a hint that the file looks like
        // Clientes, and Volver returns to the type chooser.
        routes.WaitForAssertion(() => Assert.Contains("El archivo parece ser de tipo 'Clientes'", routes.Markup), Wait);
        await Click(routes, () => ButtonNamed(routes, "Volver"));
        var entity = routes.FindComponents<MudSelect<string>>().Single(s => s.Instance.Label == "¿Qué tipo de datos deseas importar?");
        await routes.InvokeAsync(() => entity.Instance.OpenMenu());
        // The item is looked up and clicked in one dispatcher call while the popover is open, so
        // the menu cannot re-render or close in between.
        await Click(routes, () => routes.FindAll(".mud-popover-open .mud-list-item").Single(i => i.TextContent.Trim() == "Clientes"));
        Upload(routes, csv);
        routes.WaitForAssertion(() => Assert.Contains(second, routes.Find("table").TextContent), Wait);
        // With the matching type chosen, no mismatch warning may remain on the page.
        Assert.DoesNotContain("Advertencia", routes.Markup);

        await Click(routes, () => ButtonNamed(routes, "Iniciar Importación"));
        // The counts follow the CSV: the two named rows are saved and the nameless one is
        // rejected.
        routes.WaitForAssertion(() => Assert.Contains("2 registros fueron guardados, pero se detectaron errores de validación en 1 filas",
            routes.Find(".mud-alert").TextContent), Wait);
        Assert.Equal("Nombre / Razón Social es obligatorio.", routes.Find(".cell-error-label").TextContent.Trim());

        // The failed cell's input shares a parent with its error label, so Change writes the new
        // name into that row only.
        await routes.InvokeAsync(() => routes.Find(".cell-error-label").ParentElement!.QuerySelector("input")!.Change(corrected));
        await Click(routes, () => ButtonNamed(routes, "Re-importar Correcciones"));
        routes.WaitForAssertion(() => Assert.Contains("¡Importación Finalizada con Éxito!", routes.Markup), Wait);

        var clients = ctx.Services.GetRequiredService<IClientService>();
        // Each name must match exactly one client. The nameless row's CUIT must now sit under the
        // corrected name, which shows the resend kept that row's other cells.
        foreach (var (name, cuit) in new[] { (first, "20-30111222-3"), (second, "27-28999888-4"), (corrected, "30-71234567-8") })
            Assert.Equal(cuit, Assert.Single((await clients.SearchClientsAsync(new() { Name = name })).Data!.Items).CuitOrCuil);
    }

    private static void Upload(IRenderedComponent<Routes> routes, string csv) =>
        routes.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText(csv, "clientes.csv", contentType: "text/csv"));

    /// <summary>
    /// Takes the last button with that exact trimmed text in document order, and throws if there is
    /// none.
    /// </summary>
    private static IElement ButtonNamed(IRenderedComponent<Routes> routes, string text) =>
        routes.FindAll("button").Last(b => b.TextContent.Trim() == text);

    /// <summary>Finds and clicks in one go, so that no render comes between.</summary>
    private static Task Click(IRenderedComponent<Routes> routes, Func<IElement> find) => routes.InvokeAsync(() => find().Click());
}
