/*
 * Shows a modal summary of one purchase record and lets the user output it as an A4 PDF or as an
 * 80mm thermal ticket. OnInitializedAsync runs LoadDataAsync, which fills _data from the report
 * service. BuildRenderTree reads _loading and _data to pick one of three bodies: a spinner, an
 * error alert, or a summary card with status chips, provider, CUIT, item count and total. The two
 * print handlers share the _actionInProgress flag, which the action buttons read to disable
 * themselves while either one runs. Closing hands an Ok(true) result back to the cascading dialog
 * instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared.Dialogs
{
    /// <summary>
    /// Has no markup template; all markup comes from the BuildRenderTree override below, so any
    /// change to the layout is made there in code.
    /// </summary>
    public class PurchasePrintDialog : ComponentBase
    {
	    /// <summary>
	    /// Supplied by the enclosing MudBlazor dialog host. Close is the only member that uses it.
	    /// </summary>
	    [CascadingParameter]
	    private IMudDialogInstance MudDialog { get; set; } = default!;
	    /// <summary>
	    /// Read once during initialization. Guid.Empty skips the service call, which leaves _data
	    /// null so the body shows the error alert. The PDF handler also sends this id to the
	    /// service rather than any id held in _data.
	    /// </summary>
	    [Parameter]
	    public Guid PurchaseId { get; set; }

	    [Inject]
	    private IReportService ReportService { get; set; } = default!;

	    [Inject]
	    private ITicketPrinterService TicketPrinterService { get; set; } = default!;

	    [Inject]
	    private PosConfigurationService PosConfigurationService { get; set; } = default!;

	    [Inject]
	    private ISnackbar Snackbar { get; set; } = default!;

	    [Inject]
	    private IJSRuntime JSRuntime { get; set; } = default!;

	    /// <summary>
	    /// Starts true because Blazor renders while OnInitializedAsync is still awaiting. Without
	    /// it, that first render would fall through to the "could not load" alert before the data
	    /// arrives.
	    /// </summary>
	    private bool _loading = true;
	    /// <summary>
	    /// Set by both print handlers for their whole duration and cleared in their finally blocks.
	    /// It disables all three action buttons, so a second action cannot start while one is
	    /// running.
	    /// </summary>
	    private bool _actionInProgress = false;
	    /// <summary>
	    /// Stays null when PurchaseId is empty, when the load throws, or when the service returns
	    /// null. Every later reader null-checks _data.Purchase before use.
	    /// </summary>
	    private ReportService.PurchasePrintDataResponse? _data = null;

	    /// <summary>
	    /// True only when Type is non-blank and starts with "N_CRED", ignoring case. For example,
	    /// "n_cred_a" gives true, while "FAC_A", null and "  " give false. It drives the title
	    /// icon, the title text and the type chip colour. While _data is still null it is false, so
	    /// the title first shows the purchase wording.
	    /// </summary>
	    private bool IsCreditNote =>
	        !string.IsNullOrWhiteSpace(_data?.Purchase?.Type) && _data.Purchase.Type.StartsWith("N_CRED", StringComparison.OrdinalIgnoreCase);

	    private string FormattedNumber
	    {
	        get
	        {
	            // An empty result reaches both the on-screen number and the PDF file name if the
	            // purchase is missing. The handlers return before that can happen.
	            if (_data?.Purchase == null) return string.Empty;
	            // Blank point-of-sale values fall back to "0001". PadLeft only widens the value
	            // and never cuts it, so "5" becomes "0005" but "12345" stays five characters.
	            var pvs = string.IsNullOrWhiteSpace(_data.Purchase.PointOfSale) ? "0001" : _data.Purchase.PointOfSale.PadLeft(4, '0');
	            // The invoice number is padded to 8 the same way. For example, PointOfSale "5" and
	            // InvoiceNumber "123" give "0005-00000123", and both blank give "0001-00000000".
	            var num = string.IsNullOrWhiteSpace(_data.Purchase.InvoiceNumber) ? "00000000" : _data.Purchase.InvoiceNumber.PadLeft(8, '0');
	            return $"{pvs}-{num}";
	        }
	    }

	    /// <summary>
	    /// Loading happens only here. A later change to PurchaseId on the same instance does not
	    /// trigger a reload.
	    /// </summary>
	    protected override async Task OnInitializedAsync()
	    {
	        await LoadDataAsync();
	    }

	    private async Task LoadDataAsync()
	    {
	        // Reset so the spinner shows again if this method is ever run a second time.
	        _loading = true;
	        try
	        {
	            // An empty id is not an error here. The method just finishes with _data unchanged.
	            if (PurchaseId != Guid.Empty)
	            {
	                _data = await ReportService.GetPurchasePrintDataAsync(PurchaseId);
	            }
	        }
	        catch (Exception ex)
	        {
	            // The failure is reported in a snackbar and swallowed. _data keeps its previous
	            // value, which is null on the first load, so the body falls back to the error
	            // alert.
	            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar datos del comprobante", ex.Message);
	        }
	        finally
	        {
	            // Cleared in finally so the spinner goes away on success and on failure alike.
	            // Otherwise a failed load would spin forever.
	            _loading = false;
	        }
	    }

	    private async Task PrintA4PdfAsync()
	    {
	        // This guard is what blocks printing when no data loaded, because the button's
	        // Disabled flag only checks _loading and _actionInProgress.
	        if (_data?.Purchase == null) return;
	        _actionInProgress = true;

	        try
	        {
	            Snackbar.Add("Generando constancia en PDF...", Severity.Info);
	            // The PDF is produced by the report service from PurchaseId, not built from the
	            // _data already on screen.
	            var stream = await ReportService.GeneratePurchasePdfAsync(PurchaseId);

	            // A null stream is treated as a generation failure. The return still runs the
	            // finally block, so the flag is cleared.
	            if (stream == null)
	            {
	                Snackbar.Add(Err.Ui.PdfGenerationFailed, Severity.Error);
	                return;
	            }

	            // Built from FormattedNumber. For example, "0005-00000123" gives
	            // "Constancia_Compra_0005-00000123.pdf".
	            var fileName = $"Constancia_Compra_{FormattedNumber}.pdf";

	            // The first attempt writes the file to the MAUI cache directory and opens it with
	            // the system launcher. Any exception in this block, including one thrown by the
	            // MAUI APIs themselves, switches to a browser download through JS interop.
	            try
	            {
	                var cacheDir = Microsoft.Maui.Storage.FileSystem.CacheDirectory;
	                var fullPath = Path.Combine(cacheDir, fileName);

	                // The using block closes the file before the launcher opens it, so the opened
	                // file is complete and not still held by this writer.
	                using (var localStream = File.Create(fullPath))
	                {
	                    await stream.CopyToAsync(localStream);
	                }

	                await Microsoft.Maui.ApplicationModel.Launcher.Default.OpenAsync(new Microsoft.Maui.ApplicationModel.OpenFileRequest
	                {
	                    File = new Microsoft.Maui.Storage.ReadOnlyFile(fullPath)
	                });

	                Snackbar.Add("PDF generado y abierto correctamente.", Severity.Success);
	            }
	            catch
	            {
	                // The copy above may have read part or all of the stream before failing.
	                // Rewinding a seekable stream makes the download send the whole PDF, while a
	                // non-seekable stream is passed on as it is.
	                if (stream.CanSeek) stream.Position = 0;
	                // The reference is disposed when the fallback block ends, after the JS call
	                // has awaited the transfer.
	                using var streamRef = new DotNetStreamReference(stream);
	                // "downloadFileFromStream" must exist as a JavaScript function on the hosting
	                // page. It receives the file name and the streamed bytes.
	                await JSRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
	                Snackbar.Add(Err.Ui.PdfDownloaded, Severity.Success);
	            }
	        }
	        catch (Exception ex)
	        {
	            // Catches failures from the service call and from the fallback download alike. The
	            // text "generar PDF" names the action in the error message.
	            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "generar PDF", ex.Message);
	        }
	        finally
	        {
	            _actionInProgress = false;
	        }
	    }

	    private async Task PrintThermalTicketAsync()
	    {
	        // Same guard as the PDF path. Without it, the thermal print would run with no
	        // purchase.
	        if (_data?.Purchase == null) return;
	        _actionInProgress = true;

	        try
	        {
	            Snackbar.Add("Enviando constancia a la ticketera física de 80mm...", Severity.Info);
	            // When no point of sale is configured, a new PointOfSaleItem with only
	            // UseTicketPrinter set is passed instead, so the printer service is still tried.
	            var pos = PosConfigurationService.CurrentPos ?? new Syrilix.Shared.Models.Admin.PointOfSaleItem { UseTicketPrinter = true };
	            // Sends the purchase, company and provider objects already loaded into _data
	            // rather than fetching them again. A false result means the printer call did not
	            // succeed.
	            var result = await TicketPrinterService.ImprimirConstanciaCompraAsync(_data.Purchase, pos, _data.Company, _data.Provider);

	            // Three outcomes: true gives a success message, false gives a connection warning,
	            // and an exception gives an error through the catch below.
	            if (result)
	            {
	                Snackbar.Add("Ticket térmico impreso correctamente.", Severity.Success);
	            }
	            else
	            {
	                Snackbar.Add("No se pudo imprimir. Verifique la conexión con la ticketera térmica.", Severity.Warning);
	            }
	        }
	        catch (Exception ex)
	        {
	            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "imprimir ticket", ex.Message);
	        }
	        finally
	        {
	            _actionInProgress = false;
	        }
	    }

	    /// <summary>
	    /// Always reports Ok(true), whether or not anything was printed or downloaded.
	    /// </summary>
	    private void Close() => MudDialog.Close(DialogResult.Ok(true));

	    /// <summary>
	    /// Sequence numbers are fixed literals that Blazor's diff uses to match frames between
	    /// renders. Keep each one tied to its call site and give any new element an unused number;
	    /// gaps in the numbering do no harm. Nested RenderFragment lambdas write into their own
	    /// builders.
	    /// </summary>
	    protected override void BuildRenderTree(RenderTreeBuilder builder)
	    {
	        builder.OpenComponent<MudBlazor.MudDialog>(0);
	        builder.AddComponentParameter(1, "Class", "purchase-print-dialog");
	        // The title is rebuilt on every render, so its icon and text switch to the credit-note
	        // variant as soon as loaded data makes IsCreditNote true.
	        builder.AddAttribute(2, "TitleContent", (RenderFragment)(title =>
	        {
	            title.OpenElement(3, "div");
	            title.AddAttribute(4, "class", "d-flex align-center gap-2");
	            title.OpenComponent<MudIcon>(5);
	            // The icon's SVG markup is chosen by IsCreditNote.
	            title.AddComponentParameter(6, "Icon", IsCreditNote
	                ? "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3h-4.18C14.4 1.84 13.3 1 12 1c-1.3 0-2.4.84-2.82 2H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-7 0c.55 0 1 .45 1 1s-.45 1-1 1-1-.45-1-1 .45-1 1-1zm4 12h-4v3l-5-5 5-5v3h4v4z\"/>"
	                : "<path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><g><path d=\"M19.5,3.5L18,2l-1.5,1.5L15,2l-1.5,1.5L12,2l-1.5,1.5L9,2L7.5,3.5L6,2v14H3v3c0,1.66,1.34,3,3,3h12c1.66,0,3-1.34,3-3V2 L19.5,3.5z M19,19c0,0.55-0.45,1-1,1s-1-0.45-1-1v-3H8V5h11V19z\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"7\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"7\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"10\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"10\"/></g>");
	            title.AddComponentParameter(7, "Color", Color.Primary);
	            title.AddComponentParameter(8, "Size", Size.Medium);
	            title.CloseComponent();
	            title.OpenComponent<MudText>(10);
	            title.AddComponentParameter(11, "Typo", Typo.h6);
	            title.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
	                text.AddContent(13, IsCreditNote ? "Constancia de Nota de Crédito" : "Constancia de Recepción de Compra")));
	            title.CloseComponent();
	            title.CloseElement();
	        }));
	        // The body has exactly one of three states, and each earlier branch returns so the
	        // later ones never render with it.
	        builder.AddAttribute(14, "DialogContent", (RenderFragment)(content =>
	        {
	            if (_loading)
	            {
	                content.OpenElement(15, "div");
	                content.AddAttribute(16, "class", "d-flex justify-center align-center py-8");
	                content.OpenComponent<MudProgressCircular>(17);
	                content.AddComponentParameter(18, "Color", Color.Primary);
	                content.AddComponentParameter(19, "Indeterminate", true);
	                content.CloseComponent();
	                content.CloseElement();
	                return;
	            }

	            // Reached after loading finished without a purchase, whether the id was empty, the
	            // service threw, or it returned null.
	            if (_data?.Purchase == null)
	            {
	                content.OpenComponent<MudAlert>(20);
	                content.AddComponentParameter(21, "Severity", Severity.Error);
	                content.AddAttribute(22, "ChildContent", (RenderFragment)(alert =>
	                    alert.AddContent(23, "No se pudieron cargar los datos del comprobante.")));
	                content.CloseComponent();
	                return;
	            }

	            content.OpenElement(24, "div");
	            content.AddAttribute(25, "class", "d-flex flex-column gap-4 py-2");

	            // An exact, case-sensitive match. A status such as "cancelled" gets neither this
	            // banner nor the Anulado chip, and shows as Completada below.
	            if (_data.Purchase.StatusCode == "Cancelled")
	            {
	                content.OpenComponent<MudAlert>(26);
	                content.AddComponentParameter(27, "Severity", Severity.Error);
	                content.AddComponentParameter(28, "Variant", Variant.Filled);
	                content.AddComponentParameter(29, "Dense", true);
	                content.AddComponentParameter(30, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm5 13.59L15.59 17 12 13.41 8.41 17 7 15.59 10.59 12 7 8.41 8.41 7 12 10.59 15.59 7 17 8.41 13.41 12 17 15.59z\"/>");
	                // AddMarkupContent inserts the text as raw markup. Here that is only a fixed
	                // literal.
	                content.AddAttribute(31, "ChildContent", (RenderFragment)(alert =>
	                    alert.AddMarkupContent(32, "Comprobante Anulado: No afecta existencias ni genera deuda en cuenta corriente.")));
	                content.CloseComponent();
	            }

	            content.OpenComponent<MudPaper>(33);
	            content.AddComponentParameter(34, "Elevation", 0);
	            content.AddComponentParameter(35, "Outlined", true);
	            content.AddComponentParameter(36, "Class", "pa-4 rounded-lg");
	            content.AddAttribute(37, "ChildContent", (RenderFragment)(paper =>
	            {
	                paper.OpenElement(38, "div");
	                paper.AddAttribute(39, "class", "d-flex justify-space-between align-center mb-2");
	                paper.OpenElement(40, "div");
	                paper.AddAttribute(41, "class", "d-flex align-center gap-2");

	                paper.OpenComponent<MudChip<string>>(42);
	                paper.AddComponentParameter(43, "Color", IsCreditNote ? Color.Warning : Color.Primary);
	                paper.AddComponentParameter(44, "Variant", Variant.Filled);
	                paper.AddComponentParameter(45, "Size", Size.Small);
	                // Shows the raw Type value. Its colour is Warning for credit notes and Primary
	                // otherwise.
	                paper.AddAttribute(46, "ChildContent", (RenderFragment)(chip => chip.AddContent(47, _data.Purchase.Type)));
	                paper.CloseComponent();

	                // Maps status to a chip: "Cancelled" gives Anulado, "Draft" gives Borrador,
	                // and any other value, including null or empty, gives Completada.
	                if (_data.Purchase.StatusCode == "Cancelled")
	                {
	                    paper.OpenComponent<MudChip<string>>(48);
	                    paper.AddComponentParameter(49, "Color", Color.Error);
	                    paper.AddComponentParameter(50, "Variant", Variant.Filled);
	                    paper.AddComponentParameter(51, "Size", Size.Small);
	                    paper.AddComponentParameter(52, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.47 2 2 6.47 2 12s4.47 10 10 10 10-4.47 10-10S17.53 2 12 2zm5 13.59L15.59 17 12 13.41 8.41 17 7 15.59 10.59 12 7 8.41 8.41 7 12 10.59 15.59 7 17 8.41 13.41 12 17 15.59z\"/>");
	                    paper.AddAttribute(53, "ChildContent", (RenderFragment)(chip => chip.AddMarkupContent(54, "Anulado")));
	                    paper.CloseComponent();
	                }
	                else if (_data.Purchase.StatusCode == "Draft")
	                {
	                    paper.OpenComponent<MudChip<string>>(55);
	                    paper.AddComponentParameter(56, "Color", Color.Warning);
	                    paper.AddComponentParameter(57, "Variant", Variant.Filled);
	                    paper.AddComponentParameter(58, "Size", Size.Small);
	                    paper.AddComponentParameter(59, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M21.99 8c0-.72-.37-1.35-.94-1.7L12 1 2.95 6.3C2.38 6.65 2 7.28 2 8v10c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2l-.01-10zM12 13L3.74 7.84 12 3l8.26 4.84L12 13z\"/>");
	                    paper.AddAttribute(60, "ChildContent", (RenderFragment)(chip => chip.AddMarkupContent(61, "Borrador")));
	                    paper.CloseComponent();
	                }
	                else
	                {
	                    paper.OpenComponent<MudChip<string>>(62);
	                    paper.AddComponentParameter(63, "Color", Color.Success);
	                    paper.AddComponentParameter(64, "Variant", Variant.Filled);
	                    paper.AddComponentParameter(65, "Size", Size.Small);
	                    paper.AddComponentParameter(66, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
	                    paper.AddAttribute(67, "ChildContent", (RenderFragment)(chip => chip.AddMarkupContent(68, "Completada")));
	                    paper.CloseComponent();
	                }

	                paper.CloseElement();
	                paper.OpenComponent<MudText>(70);
	                paper.AddComponentParameter(71, "Typo", Typo.caption);
	                paper.AddComponentParameter(72, "Color", Color.Secondary);
	                // The "/" in this custom format is replaced by the current culture's date
	                // separator, so the output follows the device culture.
	                paper.AddAttribute(73, "ChildContent", (RenderFragment)(text =>
	                    text.AddContent(74, _data.Purchase.InvoiceDt.ToString("dd/MM/yyyy"))));
	                paper.CloseComponent();
	                paper.CloseElement();

	                paper.OpenComponent<MudText>(76);
	                paper.AddComponentParameter(77, "Typo", Typo.h6);
	                paper.AddComponentParameter(78, "Class", "fw-bold");
	                paper.AddAttribute(79, "ChildContent", (RenderFragment)(text =>
	                {
	                    text.AddMarkupContent(80, "Nº ");
	                    text.AddContent(81, FormattedNumber);
	                }));
	                paper.CloseComponent();

	                paper.OpenComponent<MudDivider>(83);
	                paper.AddComponentParameter(84, "Class", "my-2");
	                // A zero-elevation outlined paper holds the rows, and this divider separates
	                // the header from the detail rows.
	                paper.CloseComponent();

	                paper.OpenElement(86, "div");
	                paper.AddAttribute(87, "class", "d-flex flex-column gap-1");

	                paper.OpenElement(88, "div");
	                paper.AddAttribute(89, "class", "d-flex justify-space-between");
	                paper.OpenComponent<MudText>(90);
	                paper.AddComponentParameter(91, "Typo", Typo.body2);
	                paper.AddComponentParameter(92, "Color", Color.Secondary);
	                paper.AddAttribute(93, "ChildContent", (RenderFragment)(text => text.AddContent(94, "Proveedor:")));
	                paper.CloseComponent();
	                paper.OpenComponent<MudText>(96);
	                paper.AddComponentParameter(97, "Typo", Typo.body2);
	                paper.AddComponentParameter(98, "Class", "fw-semibold");
	                // Falls back from Provider.Name to Purchase.Cuit and then to the literal
	                // "Proveedor". Only null falls through, so an empty name still wins and shows
	                // as blank.
	                paper.AddAttribute(99, "ChildContent", (RenderFragment)(text =>
	                    text.AddContent(100, _data.Provider?.Name ?? _data.Purchase.Cuit ?? "Proveedor")));
	                paper.CloseComponent();
	                paper.CloseElement();

	                paper.OpenElement(102, "div");
	                paper.AddAttribute(103, "class", "d-flex justify-space-between");
	                paper.OpenComponent<MudText>(104);
	                paper.AddComponentParameter(105, "Typo", Typo.body2);
	                paper.AddComponentParameter(106, "Color", Color.Secondary);
	                paper.AddAttribute(107, "ChildContent", (RenderFragment)(text => text.AddContent(108, "CUIT:")));
	                paper.CloseComponent();
	                paper.OpenComponent<MudText>(110);
	                paper.AddComponentParameter(111, "Typo", Typo.body2);
	                // Same null-only fallback chain, ending in "-" when both CUIT values are null.
	                paper.AddAttribute(112, "ChildContent", (RenderFragment)(text =>
	                    text.AddContent(113, _data.Provider?.Cuit ?? _data.Purchase.Cuit ?? "-")));
	                paper.CloseComponent();
	                paper.CloseElement();

	                // A non-empty product list shows an item count. A null or empty list is shown
	                // instead as a stock-less expense concept.
	                if (_data.Purchase.PurchaseProducts != null && _data.Purchase.PurchaseProducts.Any())
	                {
	                    paper.OpenElement(114, "div");
	                    paper.AddAttribute(115, "class", "d-flex justify-space-between");
	                    paper.OpenComponent<MudText>(116);
	                    paper.AddComponentParameter(117, "Typo", Typo.body2);
	                    paper.AddComponentParameter(118, "Color", Color.Secondary);
	                    paper.AddAttribute(119, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(120, "Ítems recibidos:")));
	                    paper.CloseComponent();
	                    paper.OpenComponent<MudText>(122);
	                    paper.AddComponentParameter(123, "Typo", Typo.body2);
	                    paper.AddAttribute(124, "ChildContent", (RenderFragment)(text =>
	                    {
	                        // Counts lines in PurchaseProducts, not summed quantities. For
	                        // example, two lines of 10 units each show "2 producto(s)".
	                        text.AddContent(125, _data.Purchase.PurchaseProducts.Count);
	                        text.AddContent(126, " producto(s)");
	                    }));
	                    paper.CloseComponent();
	                    paper.CloseElement();
	                }
	                else
	                {
	                    paper.OpenElement(127, "div");
	                    paper.AddAttribute(128, "class", "d-flex justify-space-between");
	                    paper.OpenComponent<MudText>(129);
	                    paper.AddComponentParameter(130, "Typo", Typo.body2);
	                    paper.AddComponentParameter(131, "Color", Color.Secondary);
	                    paper.AddAttribute(132, "ChildContent", (RenderFragment)(text => text.AddContent(133, "Concepto:")));
	                    paper.CloseComponent();
	                    paper.OpenComponent<MudText>(135);
	                    paper.AddComponentParameter(136, "Typo", Typo.body2);
	                    paper.AddAttribute(137, "ChildContent", (RenderFragment)(text => text.AddContent(138, "Gasto / Insumo sin stock")));
	                    paper.CloseComponent();
	                    paper.CloseElement();
	                }

	                paper.OpenElement(139, "div");
	                paper.AddAttribute(140, "class", "d-flex justify-space-between align-center mt-2 pt-2 border-top");
	                paper.OpenComponent<MudText>(141);
	                paper.AddComponentParameter(142, "Typo", Typo.subtitle1);
	                paper.AddComponentParameter(143, "Class", "fw-bold");
	                paper.AddAttribute(144, "ChildContent", (RenderFragment)(text => text.AddContent(145, "Total Comprobante:")));
	                paper.CloseComponent();
	                paper.OpenComponent<MudText>(147);
	                paper.AddComponentParameter(148, "Typo", Typo.h6);
	                paper.AddComponentParameter(149, "Color", Color.Primary);
	                paper.AddComponentParameter(150, "Class", "fw-bold");
	                paper.AddAttribute(151, "ChildContent", (RenderFragment)(text =>
	                {
	                    text.AddMarkupContent(152, "$");
	                    // A null Total becomes 0 and shows as "$0.00". N2 uses the current
	                    // culture's separators, so 1234.5 shows as "1,234.50" in invariant
	                    // culture.
	                    text.AddContent(153, _data.Purchase.Total.GetValueOrDefault().ToString("N2"));
	                }));
	                paper.CloseComponent();
	                paper.CloseElement();

	                paper.CloseElement();
	            }));
	            content.CloseComponent();

	            content.OpenComponent<MudAlert>(155);
	            content.AddComponentParameter(156, "Severity", Severity.Info);
	            content.AddComponentParameter(157, "Variant", Variant.Text);
	            content.AddComponentParameter(158, "Dense", true);
	            content.AddComponentParameter(159, "Class", "px-0");
	            content.AddAttribute(160, "ChildContent", (RenderFragment)(alert =>
	                alert.AddMarkupContent(161, "Adjunte la constancia impresa a la factura física original para archivo y control de recepción.")));
	            content.CloseComponent();

	            content.CloseElement();
	        }));
	        // The actions row holds Close on one side and the two print buttons grouped on the
	        // other.
	        builder.AddAttribute(162, "DialogActions", (RenderFragment)(actions =>
	        {
	            actions.OpenElement(163, "div");
	            actions.AddAttribute(164, "class", "d-flex flex-wrap align-center justify-space-between w-100 gap-2 pa-2");

	            actions.OpenComponent<MudButton>(165);
	            actions.AddComponentParameter(166, "Variant", Variant.Text);
	            actions.AddComponentParameter(167, "Color", Color.Default);
	            // Creating the callback with this as the receiver makes Blazor re-render the
	            // dialog around the handler. That is how changes to _actionInProgress reach the
	            // buttons' Disabled state.
	            actions.AddComponentParameter(168, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
	            // Close stays enabled while loading, so the user can leave before data arrives. It
	            // is disabled only while a print action is running.
	            actions.AddComponentParameter(169, "Disabled", _actionInProgress);
	            actions.AddAttribute(170, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(171, "Cerrar sin imprimir")));
	            actions.CloseComponent();

	            actions.OpenElement(173, "div");
	            actions.AddAttribute(174, "class", "d-flex align-center gap-2");

	            actions.OpenComponent<MudButton>(175);
	            actions.AddComponentParameter(176, "Variant", Variant.Outlined);
	            actions.AddComponentParameter(177, "Color", Color.Secondary);
	            actions.AddComponentParameter(178, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-8.5 7.5c0 .83-.67 1.5-1.5 1.5H9v2H7.5V7H10c.83 0 1.5.67 1.5 1.5v1zm5 2c0 .83-.67 1.5-1.5 1.5h-2.5V7H15c.83 0 1.5.67 1.5 1.5v3zm4-3H19v1h1.5V11H19v2h-1.5V7h3v1.5zM9 9.5h1v-1H9v1zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm10 5.5h1v-3h-1v3z\"/>");
	            actions.AddComponentParameter(179, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintA4PdfAsync));
	            // Both print buttons also stay disabled while loading. They are not disabled for
	            // missing data, so that case relies on the guard inside each handler.
	            actions.AddComponentParameter(180, "Disabled", _loading || _actionInProgress);
	            actions.AddAttribute(181, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(182, "Ver / Descargar PDF A4")));
	            actions.CloseComponent();

	            actions.OpenComponent<MudButton>(184);
	            actions.AddComponentParameter(185, "Variant", Variant.Filled);
	            actions.AddComponentParameter(186, "Color", Color.Primary);
	            actions.AddComponentParameter(187, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 8H5c-1.66 0-3 1.34-3 3v6h4v4h12v-4h4v-6c0-1.66-1.34-3-3-3zm-3 11H8v-5h8v5zm3-7c-.55 0-1-.45-1-1s.45-1 1-1 1 .45 1 1-.45 1-1 1zm-1-9H6v4h12V3z\"/>");
	            // Runs the thermal path. Because both handlers share one flag, starting either
	            // disables all three buttons until it finishes.
	            actions.AddComponentParameter(188, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintThermalTicketAsync));
	            actions.AddComponentParameter(189, "Disabled", _loading || _actionInProgress);
	            actions.AddAttribute(190, "ChildContent", (RenderFragment)(button => button.AddMarkupContent(191, "Imprimir Ticket 80mm")));
	            actions.CloseComponent();

	            actions.CloseElement();
	            actions.CloseElement();
	        }));
	        builder.CloseComponent();
	    }
    }
}
