/*
 * Drives whole screens through Routes and MainLayout as a signed-in admin would, then checks what
 * reached the stub or the JS runtime. The screens covered are the user menu, stock log exports,
 * the serial number dialog, email with an attachment and company validation. The static helpers
 * find buttons, labelled MudBlazor inputs and list items in the rendered markup. Lookups that
 * depend on asynchronous rendering are wrapped in WaitForAssertion so they retry until the element
 * appears or Wait runs out. Each test first creates the data it needs through the program's client
 * services, under unique names, so rows from other tests in the same stub do not interfere.
 */
using System.Text;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Desk.Components;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Stock;
using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Tests.DeskJobs;
using Syrilix.Tests.DeskShell;

namespace Syrilix.Tests.DeskSlips;

/// <summary>The slips of the screens, through Routes and MainLayout as a user meets them.</summary>
public class DeskSlipsTests(ApiStandIn stub) : IClassFixture<ApiStandIn>
{
    /// <summary>
    /// Upper limit for each retried lookup or assertion, since rendering and stub calls finish
    /// asynchronously.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    internal static async Task<IRenderedComponent<Routes>> OpenAsync(BunitContext ctx, string route)
    {
        // Signing in before Routes renders keeps it from redirecting to /login.
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        ctx.Services.GetRequiredService<NavigationManager>().NavigateTo(route);
        return ctx.Render<Routes>();
    }

    internal static T Service<T>(BunitContext ctx) where T : notnull => ctx.Services.GetRequiredService<T>();

    /// <summary>
    /// Retries until a button whose text contains the given text, case-insensitively, appears under
    /// scope, then clicks the last such match in document order. Scope is a CSS selector prefix,
    /// empty for the whole page.
    /// </summary>
    internal static void Click(IRenderedComponent<Routes> page, string text, string scope = "") =>
        page.WaitForAssertion(() => page.FindAll(scope + " button").Last(b => b.TextContent.Contains(text, StringComparison.OrdinalIgnoreCase)).Click(), Wait);

    /// <summary>The input of the field with that label, inside the scope (the dialog, the page).</summary>
    internal static IElement Input(IRenderedComponent<Routes> page, string scope, string label) =>
        page.FindAll(scope + " .mud-input-control").First(c => c.QuerySelector("label")?.TextContent.Trim().StartsWith(label) == true)
            .QuerySelector("input, textarea")!;

    /// <summary>
    /// Retries until a list item containing the text has rendered, from a select's menu or an
    /// autocomplete's results, and clicks the first one.
    /// </summary>
    internal static void Pick(IRenderedComponent<Routes> page, string text) =>
        page.WaitForAssertion(() => page.FindAll(".mud-list-item").First(i => i.TextContent.Contains(text)).Click(), Wait);

    /// <summary>Types the text into the dialog's autocomplete with that label and picks the match.</summary>
    private static void Pick(IRenderedComponent<Routes> page, string label, string text)
    {
        // Focus comes before input so the autocomplete is active when the text arrives. The field
        // is looked up again for each step because the dialog can rerender in between.
        Input(page, ".mud-dialog", label).Focus();
        Input(page, ".mud-dialog", label).Input(text);
        Pick(page, text);
    }

    [Fact]
    public async Task A_click_on_the_user_chip_opens_its_menu_and_logs_out()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var page = await OpenAsync(ctx, "/");

        page.WaitForElement(".user-chip", Wait).Click();

        page.WaitForAssertion(() => Assert.Equal(["Cambiar contraseña", "Bloquear sesión", "Cerrar sesión"],
            page.FindAll(".mud-menu-item").Select(i => i.TextContent.Trim())), Wait);
        page.FindAll(".mud-menu-item").Single(i => i.TextContent.Contains("Cerrar sesión")).Click();
        page.WaitForAssertion(() => Assert.Equal("/login", DeskShellTests.Path(ctx)), Wait);
    }

    [Fact]
    public async Task Stock_log_exports_the_movements_to_pdf_and_excel()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        // A new product and warehouse to adjust stock for, made by another test class's helper.
        var (product, warehouse) = await DeskStandInJobsTests.ProductAndWarehouseAsync(ctx, ApiStandIn.Unique("Tornillo"));
        var reference = ApiStandIn.Unique("Conteo");
        await DeskShellTests.SignInAsync(ctx, "admin", "Admin123!");
        // The adjustment goes through the client service, not the screen, so the log page only has
        // to show it; the unique reference identifies this test's row.
        Assert.True((await Service<IStockClientService>(ctx).AdjustStockAsync(new AdjustStockRequest
        {
            ProductId = product, WarehouseId = warehouse, Quantity = 4, StockMovementTypeCode = "ManualAdjustment", Reference = reference, Observations = ""
        })).Status);
        var page = await OpenAsync(ctx, "/admin/stock-log");
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("tr"), r => r.TextContent.Contains(reference)
            && r.TextContent.Contains("Ajuste Manual") && r.TextContent.Contains("admin")), Wait); // the type's name and who made it

        // Both exports end in the JS call fileDownload.downloadFile, which the loose JSInterop
        // records instead of running.
        Click(page, "PDF");
        Click(page, "Excel");

        page.WaitForAssertion(() =>
        {
            // Arguments[0] is the file's bytes and Arguments[2] its content type. The PDF must
            // begin with %PDF. The Excel button yields semicolon-separated, quoted CSV with the
            // type name and the reference followed by the user.
            var files = ctx.JSInterop.Invocations.Where(i => i.Identifier == "fileDownload.downloadFile").ToList();
            Assert.Contains(files, f => (string)f.Arguments[2]! == "application/pdf" && ((byte[])f.Arguments[0]!).AsSpan(0, 4).SequenceEqual("%PDF"u8));
            Assert.Contains(files, f => (string)f.Arguments[2]! == "text/csv" && Encoding.UTF8.GetString((byte[])f.Arguments[0]!) is var csv
                && csv.Contains("\"Ajuste Manual\";") && csv.Contains($"\"{reference}\";\"admin\""));
        }, Wait);
    }

    [Fact]
    public async Task Serial_number_dialog_saves_the_picked_batch_warehouse_and_status()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var name = ApiStandIn.Unique("Taladro");
        var (product, warehouse) = await DeskStandInJobsTests.ProductAndWarehouseAsync(ctx, name);
        var lot = ApiStandIn.Unique("Lote");
        // A batch of the same product, so the dialog's Lote list has it to offer.
        var batch = await Service<IBatchService>(ctx).CreateAsync(new SaveBatchRequest
        {
            BatchNumber = lot, ProductId = product, ManufactureDate = DateTime.Today, Quantity = 5, Active = true
        });
        var number = ApiStandIn.Unique("SN");
        var page = await OpenAsync(ctx, "/stock/serials");

        Click(page, "Nuevo Serial");
        // Retried until the dialog has rendered its fields; Change fires the field's change event
        // with the serial number.
        page.WaitForAssertion(() => Input(page, ".mud-dialog", "Número de Serie").Change(number), Wait);
        Pick(page, "Producto", name);
        var batches = page.FindComponents<MudSelect<Guid?>>().Single(s => s.Instance.Label == "Lote (Opcional)");
        // The batch select is opened through its component instance, on the renderer's dispatcher
        // via InvokeAsync; the batch is then chosen from the list items.
        await page.InvokeAsync(() => batches.Instance.OpenMenu());
        Pick(page, lot);
        // Estado takes the status code as text.
        Input(page, ".mud-dialog", "Estado").Change("Reserved");
        Pick(page, "Depósito", "Depósito " + name);
        // Scoped to the dialog so no page button with the same text is clicked.
        Click(page, "Guardar", ".mud-dialog");

        // The dialog closing shows the save finished. The saved record is then read back through
        // the client service to check all three picked values.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll(".mud-dialog")), Wait);
        var serials = Service<ISerialNumberService>(ctx);
        // Found by its unique number among up to 100 results.
        var id = (await serials.SearchSerialNumbersAsync(new SearchSerialNumberRequest { PageSize = 100 })).Data!.Items.Single(s => s.Number == number).SerialNumberId;
        var saved = (await serials.GetSerialNumberAsync(id)).Data!;
        Assert.Equal((batch.Data!.EntityId, "Reserved", warehouse), (saved.BatchId, saved.StatusCode, saved.WarehouseId));
    }

    [Fact]
    public async Task Send_email_carries_the_attached_file()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var subject = ApiStandIn.Unique("Lista de precios");
        var page = await OpenAsync(ctx, "/admin/email");

        // Retried until the form renders; fields are found by label inside .inventory-container.
        page.WaitForAssertion(() => Input(page, ".inventory-container", "Destinatarios").Change("cliente@cliente.example"), Wait);
        Input(page, ".inventory-container", "Asunto").Change(subject);
        Input(page, ".inventory-container", "Mensaje").Change("Adjunto la lista.");
        // bUnit hands the file to the InputFile component as if the user had picked it, and the
        // file name appearing in the markup confirms the page took it.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("Tornillo;10", "precios.csv", contentType: "text/csv"));
        page.WaitForAssertion(() => Assert.Contains("precios.csv", page.Markup), Wait);
        Click(page, "Enviar Mensaje");

        page.WaitForAssertion(() =>
        {
            // Reads what the stub recorded for email/send and checks the attachment travelled as
            // base64 content with its file name.
            var sent = stub.Host.State.Erp.Coll("email/send").Single(e => e.Doc["subject"]?.GetValue<string>() == subject).Doc;
            var attachment = Assert.Single(sent["attachments"]!.AsArray())!;
            Assert.Equal("precios.csv", attachment["fileName"]!.GetValue<string>());
            Assert.Equal("Tornillo;10", Encoding.UTF8.GetString(Convert.FromBase64String(attachment["content"]!.GetValue<string>())));
        }, Wait);
    }

    [Fact]
    public async Task Company_dialog_with_empty_fields_shows_the_required_message_and_saves_nothing()
    {
        await using var ctx = DeskShellTests.NewContext(stub.Host);
        var page = await OpenAsync(ctx, "/admin/companies");

        Click(page, "Nueva Empresa");
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".mud-dialog input")), Wait);
        // Saving with every field still empty.
        Click(page, "Guardar", ".mud-dialog");

        page.WaitForAssertion(() => Assert.Contains("La razón social es obligatoria.", page.Find(".mud-dialog").TextContent), Wait);
        // No success snackbar was shown, and none of the stub's collections that a company save
        // writes to exists, so nothing was saved.
        Assert.DoesNotContain(Service<ISnackbar>(ctx).ShownSnackbars, s => s.Severity == Severity.Success);
        Assert.False(stub.Host.State.Admin.Has("company/info") || stub.Host.State.Admin.Has("company") || stub.Host.State.Erp.Has("company"));
    }
}
