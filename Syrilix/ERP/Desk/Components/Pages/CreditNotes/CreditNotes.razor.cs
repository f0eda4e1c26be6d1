/*
 * Shows the credit-note list as a server-paged MudBlazor grid, built in C# render-tree code,
 * filtered by date range, original document type and client name. Each filter handler stores its
 * value in a field and calls ReloadServerData on the captured grid. The grid then calls
 * ServerReload, which builds a SearchCreditNotesRequest from those fields plus the grid's paging
 * and sort state. Row actions open a details dialog, print to a ticket printer, or produce a PDF
 * that is opened locally or downloaded through JS interop. Ctrl+F and Ctrl+N hotkeys are
 * registered after the first render and removed on disposal, and the whole page sits inside a
 * PermissionGuard.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.CreditNote;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using static System.Net.Mime.MediaTypeNames;
using Icons = MudBlazor.Icons;
using ClientReportService = Syrilix.ERP.Client.Services.ReportService;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.JSInterop;
using Syrilix.Shared.Models.Admin;
using Syrilix.Shared.Models;
using System.IO;
using System.Linq.Expressions;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.CreditNotes;

/// <summary>
/// Implements IAsyncDisposable so the hotkeys registered in OnAfterRenderAsync are unregistered
/// when the component is disposed.
/// </summary>
[Route("/creditnotes")]
public class CreditNotes : ComponentBase, IAsyncDisposable
{
    [Inject]
    private ICreditNoteService CreditNoteService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    protected IHotkeyService HotkeyService { get; set; } = null!;

    [Inject]
    private Syrilix.ERP.Client.Services.IReportService ReportService { get; set; } = null!;

    [Inject]
    private ITicketPrinterService TicketPrinterService { get; set; } = null!;

    [Inject]
    private PosConfigurationService PosConfigurationService { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Re-entry guard shared by the ticket-print and PDF actions: each returns at once while it is
    /// set and clears it in finally. ActionsCell also passes it as Disabled to those two buttons,
    /// but the buttons only show the value from the grid's latest render.
    /// </summary>
    private bool _isProcessingPrint = false;

    /// <summary>
    /// Default window runs from one month before today through today. OnClearFiltersAsync rebuilds
    /// the same window, so both places must change together.
    /// </summary>
    private DateRange _dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);
    /// <summary>
    /// Assigned by the reference capture in BuildPage, so it is null until the grid first renders.
    /// Only OnDateRangeChangedAsync checks for null before reloading.
    /// </summary>
    private MudDataGrid<CreditNoteItem> _dataGrid = null!;
    /// <summary>
    /// Captured in BuildClientFilter and used by the Ctrl+F hotkey. The null-conditional call
    /// covers a key press before the capture has run.
    /// </summary>
    private MudTextField<string> _searchField = null!;

    /// <summary>
    /// Null means no filter. Both fields go into the search request unchanged.
    /// </summary>
    private string? _originalDocumentType;
    private string? _clientName;

    /// <summary>
    /// Registering only on the first render keeps later renders from adding duplicate bindings.
    /// Both callbacks start their work without awaiting it, so the hotkey handler returns while the
    /// focus call or the dialog is still pending.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await HotkeyService.RegisterHotkeyAsync("f", "ctrl", () =>
            {
                _searchField?.FocusAsync();
                return Task.CompletedTask;
            });
            await HotkeyService.RegisterHotkeyAsync("n", "ctrl", () =>
            {
                CreateManualCreditNote();
                return Task.CompletedTask;
            });
        }
    }

    /// <summary>
    /// Removes exactly the two key and modifier pairs registered after the first render.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await HotkeyService.UnregisterHotkeyAsync("f", "ctrl");
        await HotkeyService.UnregisterHotkeyAsync("n", "ctrl");
    }

    /// <summary>
    /// The field must be set before the reload, because the grid calls ServerReload, which reads
    /// the field when it builds the request.
    /// </summary>
    private async Task OnOriginalDocumentTypeChanged(string documentType)
    {
        _originalDocumentType = documentType;
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Same order as the type filter: store the name, then reload so ServerReload picks it up.
    /// </summary>
    private async Task OnClientNameChanged(string clientName)
    {
        _clientName = clientName;
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Resets all three filters first and then reloads once, instead of once per field.
    /// </summary>
    private async Task OnClearFiltersAsync()
    {
        _dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);
        _originalDocumentType = null;
        _clientName = null;
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Called by the grid for every page, sort or reload. If either end of the range is missing, it
    /// shows a warning and returns zero items without calling the service. Otherwise it converts
    /// the dates with the two extension methods and adds the type and client filters.
    /// </summary>
    private async Task<GridData<CreditNoteItem>> ServerReload(GridState<CreditNoteItem> state, CancellationToken ct)
    {
        if (!_dateRange.Start.HasValue || !_dateRange.End.HasValue)
        {
            Snackbar.Add("Debe seleccionar rango de fechas", Severity.Warning);
            return new GridData<CreditNoteItem> { TotalItems = 0, Items = Array.Empty<CreditNoteItem>() };
        }

        var request = new SearchCreditNotesRequest
        {
            DtFrom = _dateRange.Start.Value.ToLocalUtcStart(),
            DtTo = _dateRange.End.Value.ToLocalUtcEndInclusive(),
            OriginalDocumentType = _originalDocumentType,
            ClientName = _clientName
        };

        // MapState copies the grid's paging and sort state into the request, along with the
        // "CreditNoteDt desc" ordering string.
        request.MapState(state, "CreditNoteDt desc");
        var response = await CreditNoteService.SearchCreditNotesAsync(request);

        // On success the service response is turned into grid rows and a total count by
        // ToGridData.
        if (response.Status)
            return response.ToGridData();
        else
        {
            // On failure the server's error message is shown, and an empty GridData leaves the
            // grid with no rows.
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            return new GridData<CreditNoteItem>();
        }
    }

    /// <summary>
    /// Reached from the header button and the Ctrl+N hotkey. The list reloads only when the dialog
    /// returns a result that is not canceled, so closing with Escape or cancelling leaves the grid
    /// as it was.
    /// </summary>
    private async Task CreateManualCreditNote()
    {
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.False,
            FullWidth = true,
            CloseOnEscapeKey = true
        };

        var dialog = await DialogService.ShowAsync<CreateCreditNoteDialog>("Nueva Nota de Crédito Manual", options);
        var result = await dialog.Result;

        if (result != null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    /// <summary>
    /// Loads the full credit note by id before opening the dialog, and passes response.Data as its
    /// CreditNote parameter. The dialog's result is never awaited, so closing it does not reload
    /// the grid. A failed load shows a fixed message rather than the server error.
    /// </summary>
    private async Task ViewCreditNote(Guid creditNoteId)
    {
        var response = await CreditNoteService.GetCreditNoteAsync(creditNoteId);

        if (response.Status)
        {
            var parameters = new DialogParameters
            {
                { "CreditNote", response.Data }
            };

            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.ExtraLarge,
                FullWidth = true
            };

            var dialog = await DialogService.ShowAsync<CreditNoteDetailsDialog>(
                "Detalles de Nota de Crédito",
                parameters,
                options);
        }
        else
        {
            Snackbar.Add("Error al cargar detalles de la nota de crédito", Severity.Error);
        }
    }

    /// <summary>
    /// Maps the stored type code to a chip colour, for example "Budget" gives Warning. A null or
    /// unknown code falls through to Default.
    /// </summary>
    private Color GetDocumentTypeColor(string documentType)
    {
        return documentType switch
        {
            "FE" => Color.Success,
            "Ticket" => Color.Info,
            "Budget" => Color.Warning,
            "Manual" => Color.Secondary,
            _ => Color.Default
        };
    }

    /// <summary>
    /// Gives the display label for each type code, and "Desconocido" for any other value. "Budget"
    /// has a label and a colour here, but the type filter offers only FE, Ticket and Manual.
    /// </summary>
    private string GetDocumentTypeLabel(string documentType)
    {
        return documentType switch
        {
            "FE" => "Factura Electrónica",
            "Ticket" => "Ticket",
            "Budget" => "Presupuesto",
            "Manual" => "Manual",
            _ => "Desconocido"
        };
    }

    /// <summary>
    /// The null check covers a DateRangeChanged callback that arrives before the grid reference has
    /// been captured.
    /// </summary>
    private async Task OnDateRangeChangedAsync()
    {
        if (_dataGrid is not null)
            await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Gets the ticket data from the report service, then sends it to the ticket printer with the
    /// current point of sale. The printer call returns a bool that picks the success or warning
    /// message. The finally block clears the guard even on the early return for missing data.
    /// </summary>
    private async Task PrintCreditNoteInTicketPrinterAsync(Guid creditNoteId)
    {
        if (_isProcessingPrint) return;
        
        try
        {
            _isProcessingPrint = true;
            Snackbar.Add("Obteniendo datos de la nota de crédito para impresión...", Severity.Info);
            var printData = await ReportService.GetCreditNotePrintDataAsync(creditNoteId);
            if (printData == null)
            {
                Snackbar.Add("Error al obtener datos para impresión de la nota de crédito.", Severity.Error);
                return;
            }
            // With no current point-of-sale configuration, a new PointOfSaleItem with
            // UseTicketPrinter set to true is passed instead.
            var pos = PosConfigurationService.CurrentPos ?? new PointOfSaleItem { UseTicketPrinter = true };
            bool success = await TicketPrinterService.ImprimirTicketAsync(printData.Ticket, pos, printData.Company, printData.Logo);
            if (success)
            {
                Snackbar.Add("Comprobante enviado a la ticketera correctamente.", Severity.Success);
            }
            else
            {
                Snackbar.Add("No se pudo imprimir. Verifique la conexión con la ticketera en su puesto de venta.", Severity.Warning);
            }
        }
        catch (Exception ex)
        {
            // ActionError is passed with the action text and the exception message as extra
            // arguments for the message.
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "imprimir en ticketera", ex.Message);
        }
        finally
        {
            _isProcessingPrint = false;
        }
    }

    /// <summary>
    /// Generates the PDF stream, then tries to save it to the MAUI cache directory and open it with
    /// the system launcher. Any exception in that inner attempt switches to a browser download
    /// through JS interop. The outer catch handles failures in generation and in the download path.
    /// </summary>
    private async Task ViewCreditNotePdfAsync(Guid creditNoteId)
    {
        if (_isProcessingPrint) return;

        try
        {
            _isProcessingPrint = true;
            Snackbar.Add("Generando PDF de la nota de crédito...", Severity.Info);
            var stream = await ReportService.GenerateCreditNotePdfAsync(creditNoteId);

            if (stream == null)
            {
                Snackbar.Add(Err.Ui.PdfGenerationFailed, Severity.Error);
                return;
            }

            // The name is built from the credit-note id, so generating the same note again reuses
            // the same cache path, and File.Create overwrites it.
            var fileName = $"NotaCredito_{creditNoteId}.pdf";

            try
            {
                var cacheDir = Microsoft.Maui.Storage.FileSystem.CacheDirectory;
                var fullPath = System.IO.Path.Combine(cacheDir, fileName);

                // The using block closes the file before the launcher is asked to open it.
                using (var localStream = System.IO.File.Create(fullPath))
                {
                    await stream.CopyToAsync(localStream);
                }

                await Microsoft.Maui.ApplicationModel.Launcher.Default.OpenAsync(new Microsoft.Maui.ApplicationModel.OpenFileRequest
                {
                    File = new Microsoft.Maui.Storage.ReadOnlyFile(fullPath)
                });

                Snackbar.Add(Err.Ui.PdfOpened, Severity.Success);
            }
            catch
            {
                // The copy into the file may already have read from the stream, so a seekable
                // stream is rewound before it is handed to JS.
                if (stream.CanSeek) stream.Position = 0;
                // DotNetStreamReference lets the JS function read the .NET stream. The using
                // disposes it after the interop call returns.
                using var streamRef = new DotNetStreamReference(stream);

                await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);

                Snackbar.Add(Err.Ui.PdfDownloaded, Severity.Success);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "abrir PDF", ex.Message);
        }
        finally
        {
            _isProcessingPrint = false;
        }
    }

    /// <summary>
    /// The page is passed to PermissionGuard as its ChildContent, so the guard decides whether
    /// BuildPage's content is rendered for the ERP_SALES_CREDIT_NOTE permission.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PermissionGuard>(0);
        builder.AddComponentParameter(1, "Permission", "ERP_SALES_CREDIT_NOTE");
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildPage);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers are fixed literals, as Blazor diffing expects. The header sits in its own
    /// region so its numbers can restart at 0 without clashing with this method's numbers.
    /// </summary>
    private void BuildPage(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "inventory-container");

        builder.OpenRegion(2);
        BuildHeader(builder);
        builder.CloseRegion();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "app-grid-wrapper shadow-lg");
        builder.OpenComponent<MudDataGrid<CreditNoteItem>>(5);
        // ServerReload is wrapped in the exact delegate type the grid's ServerData parameter
        // expects.
        builder.AddComponentParameter(6, "ServerData", new Func<GridState<CreditNoteItem>, CancellationToken, Task<GridData<CreditNoteItem>>>(ServerReload));
        builder.AddComponentParameter(7, "Filterable", false);
        builder.AddComponentParameter(8, "SortMode", SortMode.Multiple);
        builder.AddComponentParameter(9, "Class", "app-premium-grid flex-grow-1");
        builder.AddComponentParameter(10, "FixedHeader", true);
        builder.AddComponentParameter(11, "Height", "100%");
        builder.AddComponentParameter(12, "Hover", true);
        builder.AddComponentParameter(13, "Striped", true);
        builder.AddComponentParameter(14, "Dense", true);
        builder.AddComponentParameter(15, "Outlined", false);
        builder.AddComponentParameter(16, "Elevation", 0);
        builder.AddComponentParameter(17, "ToolBarContent", (RenderFragment)BuildToolBar);
        builder.AddComponentParameter(18, "Columns", (RenderFragment)BuildColumns);
        // The pager is the only content of PagerContent. Its page-size and page changes reach
        // ServerReload through the grid state.
        builder.AddComponentParameter(19, "PagerContent", (RenderFragment)(pager =>
        {
            pager.OpenComponent<MudDataGridPager<CreditNoteItem>>(0);
            pager.CloseComponent();
        }));
        // Captures the grid instance into _dataGrid, which all the filter handlers use to trigger
        // reloads.
        builder.AddComponentReferenceCapture(20, component => _dataGrid = (MudDataGrid<CreditNoteItem>)component);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Builds the title block, the help button, and a "Nueva NC" button. The button is wrapped in a
    /// second PermissionGuard that requires the Create action on the same permission, with
    /// ShowMessage set to false.
    /// </summary>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "inventory-header");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "header-info");
        builder.OpenElement(4, "h1");
        builder.AddAttribute(5, "class", "header-title d-flex align-center gap-2");
        builder.OpenComponent<MudIcon>(6);
        builder.AddComponentParameter(7, "Icon", Icons.Material.Filled.Note);
        builder.AddComponentParameter(8, "Size", Size.Large);
        builder.CloseComponent();
        builder.AddContent(9, "Notas de Crédito");
        builder.CloseElement();
        builder.OpenElement(10, "p");
        builder.AddAttribute(11, "class", "header-subtitle");
        builder.AddContent(12, "Gestión y registro de notas de crédito emitidas en el sistema");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "header-actions d-flex align-center gap-2");
        builder.OpenComponent<ScreenHelpButton>(15);
        builder.AddComponentParameter(16, "Topic", "ventas/notas_credito");
        builder.AddComponentParameter(17, "Title", "Notas de Crédito");
        builder.CloseComponent();
        builder.OpenComponent<PermissionGuard>(18);
        builder.AddComponentParameter(19, "Permission", "ERP_SALES_CREDIT_NOTE");
        builder.AddComponentParameter(20, "Access", PermissionAction.Create);
        builder.AddComponentParameter(21, "ShowMessage", false);
        builder.AddComponentParameter(22, "ChildContent", (RenderFragment)(guarded =>
        {
            guarded.OpenComponent<MudButton>(0);
            guarded.AddComponentParameter(1, "Variant", Variant.Filled);
            guarded.AddComponentParameter(2, "Color", Color.Primary);
            guarded.AddComponentParameter(3, "StartIcon", Icons.Material.Filled.Add);
            // Creating the callback with this as receiver makes the component re-render after
            // CreateManualCreditNote completes.
            guarded.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateManualCreditNote));
            guarded.AddComponentParameter(5, "Size", Size.Small);
            guarded.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Nueva NC")));
            guarded.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Lays out four filter cells. The md widths 3, 3, 4 and 2 add up to 12, so they fill one row
    /// on medium screens, and xs 12 stacks each cell full width on the smallest screens.
    /// </summary>
    private void BuildToolBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "sm", 6);
            grid.AddComponentParameter(3, "md", 3);
            grid.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildDocumentTypeFilter);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(5);
            grid.AddComponentParameter(6, "xs", 12);
            grid.AddComponentParameter(7, "sm", 6);
            grid.AddComponentParameter(8, "md", 3);
            grid.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildClientFilter);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(10);
            grid.AddComponentParameter(11, "xs", 12);
            grid.AddComponentParameter(12, "sm", 6);
            grid.AddComponentParameter(13, "md", 4);
            grid.AddComponentParameter(14, "ChildContent", (RenderFragment)BuildDateRangeFilter);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(15);
            grid.AddComponentParameter(16, "xs", 12);
            grid.AddComponentParameter(17, "md", 2);
            grid.AddComponentParameter(18, "Class", "d-flex justify-end gap-2 align-center");
            grid.AddComponentParameter(19, "ChildContent", (RenderFragment)BuildFilterButtons);
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildDocumentTypeFilter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<string>>(0);
        builder.AddComponentParameter(1, "Label", "Tipo de Comprobante");
        builder.AddComponentParameter(2, "Value", _originalDocumentType);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, OnOriginalDocumentTypeChanged));
        builder.AddComponentParameter(4, "Clearable", true);
        builder.AddComponentParameter(5, "Variant", Variant.Outlined);
        builder.AddComponentParameter(6, "Dense", true);
        builder.AddComponentParameter(7, "Margin", Margin.Dense);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(items =>
        {
            BuildSelectItem(items, 0, null, "Todos");
            BuildSelectItem(items, 1, "FE", "Factura Electrónica");
            BuildSelectItem(items, 2, "Ticket", "Ticket");
            BuildSelectItem(items, 3, "Manual", "Manual");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each item gets its own region, so the inner sequence numbers 0 to 2 can repeat across items
    /// without confusing the diff.
    /// </summary>
    private static void BuildSelectItem(RenderTreeBuilder builder, int sequence, string? value, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudSelectItem<string>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// A text field bound to _clientName that reloads through OnClientNameChanged when its value
    /// changes. Clicking the search adornment reloads with the current filters without changing
    /// them.
    /// </summary>
    private void BuildClientFilter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Value", _clientName);
        builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnClientNameChanged));
        builder.AddComponentParameter(3, "Label", "Cliente");
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        builder.AddComponentParameter(5, "Dense", true);
        builder.AddComponentParameter(6, "Margin", Margin.Dense);
        builder.AddComponentParameter(7, "Clearable", true);
        builder.AddComponentParameter(8, "Adornment", Adornment.End);
        builder.AddComponentParameter(9, "AdornmentIcon", Icons.Material.Filled.Search);
        // Reloads directly without reading the field, so it uses whatever _clientName already
        // holds.
        builder.AddComponentParameter(10, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _dataGrid.ReloadServerData()));
        builder.AddComponentReferenceCapture(11, component => _searchField = (MudTextField<string>)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// The picker's callback stores the new range before reloading, because ServerReload reads
    /// _dateRange.
    /// </summary>
    private void BuildDateRangeFilter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SyrilixDateRangePicker>(0);
        builder.AddComponentParameter(1, "Label", "Rango de Fechas");
        builder.AddComponentParameter(2, "DateRange", _dateRange);
        builder.AddComponentParameter(3, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, async (DateRange value) =>
        {
            _dateRange = value;
            await OnDateRangeChangedAsync();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// "Limpiar Filtros" resets all filters. "Buscar" reloads with the filter values already stored
    /// in the fields.
    /// </summary>
    private void BuildFilterButtons(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Variant", Variant.Text);
        builder.AddComponentParameter(2, "Color", Color.Default);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Limpiar Filtros")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(5);
        builder.AddComponentParameter(6, "Variant", Variant.Filled);
        builder.AddComponentParameter(7, "Color", Color.Primary);
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _dataGrid.ReloadServerData()));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Buscar")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Only the property columns are sortable, and their sort choices reach the server through the
    /// grid state in ServerReload. Template columns render custom cells and are not sortable.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PropertyColumn<CreditNoteItem, DateTime>>(0);
        builder.AddComponentParameter(1, "Property", (Expression<Func<CreditNoteItem, DateTime>>)(x => x.CreditNoteDt));
        builder.AddComponentParameter(2, "Title", "Fecha");
        builder.AddComponentParameter(3, "Sortable", true);
        builder.AddComponentParameter(4, "Filterable", false);
        // The date is shown as day/month/year with hours and minutes, using the value exactly as
        // the service returns it.
        builder.AddComponentParameter(5, "Format", "dd/MM/yyyy HH:mm");
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<CreditNoteItem, string>>(6);
        builder.AddComponentParameter(7, "Property", (Expression<Func<CreditNoteItem, string>>)(x => x.CreditNoteNumber));
        builder.AddComponentParameter(8, "Title", "Número");
        builder.AddComponentParameter(9, "Sortable", true);
        builder.AddComponentParameter(10, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<CreditNoteItem>>(11);
        builder.AddComponentParameter(12, "Title", "Comprobante Original");
        builder.AddComponentParameter(13, "Sortable", false);
        builder.AddComponentParameter(14, "CellTemplate", (RenderFragment<CellContext<CreditNoteItem>>)OriginalDocumentCell);
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<CreditNoteItem, string>>(15);
        builder.AddComponentParameter(16, "Property", (Expression<Func<CreditNoteItem, string>>)(x => x.ClientName));
        builder.AddComponentParameter(17, "Title", "Cliente");
        builder.AddComponentParameter(18, "Sortable", true);
        builder.AddComponentParameter(19, "Filterable", false);
        builder.CloseComponent();

        builder.OpenComponent<PropertyColumn<CreditNoteItem, decimal>>(20);
        builder.AddComponentParameter(21, "Property", (Expression<Func<CreditNoteItem, decimal>>)(x => x.Total));
        builder.AddComponentParameter(22, "Title", "Total");
        // "C" formats the total as currency for the current culture.
        builder.AddComponentParameter(23, "Format", "C");
        builder.AddComponentParameter(24, "Sortable", true);
        builder.AddComponentParameter(25, "Filterable", false);
        builder.AddComponentParameter(26, "CellStyle", "font-weight: bold; text-align: right;");
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<CreditNoteItem>>(27);
        builder.AddComponentParameter(28, "Title", "Motivo");
        builder.AddComponentParameter(29, "Sortable", false);
        builder.AddComponentParameter(30, "CellTemplate", (RenderFragment<CellContext<CreditNoteItem>>)ReasonCell);
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<CreditNoteItem>>(31);
        builder.AddComponentParameter(32, "Title", "CAE");
        builder.AddComponentParameter(33, "Sortable", false);
        builder.AddComponentParameter(34, "CellTemplate", (RenderFragment<CellContext<CreditNoteItem>>)CaeCell);
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<CreditNoteItem>>(35);
        builder.AddComponentParameter(36, "Title", "Acciones");
        builder.AddComponentParameter(37, "Sortable", false);
        builder.AddComponentParameter(38, "Filterable", false);
        builder.AddComponentParameter(39, "CellStyle", "text-align: right");
        builder.AddComponentParameter(40, "CellTemplate", (RenderFragment<CellContext<CreditNoteItem>>)ActionsCell);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the original document type as a coloured chip, with the original document number on a
    /// line below it.
    /// </summary>
    private RenderFragment OriginalDocumentCell(CellContext<CreditNoteItem> context) => builder =>
    {
        builder.OpenComponent<MudChip<string>>(0);
        builder.AddComponentParameter(1, "Size", (Size?)Size.Small);
        builder.AddComponentParameter(2, "Color", (Color?)GetDocumentTypeColor(context.Item.OriginalDocumentType));
        builder.AddComponentParameter(3, "Class", "syrilix-chip-text");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, GetDocumentTypeLabel(context.Item.OriginalDocumentType))));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(5);
        builder.AddComponentParameter(6, "Typo", Typo.body2);
        builder.AddComponentParameter(7, "Class", "mt-1");
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, context.Item.OriginalDocumentNumber)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Keeps long reasons to one line at most 200px wide, cut off with an ellipsis.
    /// </summary>
    private RenderFragment ReasonCell(CellContext<CreditNoteItem> context) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.body2);
        builder.AddComponentParameter(2, "Style", "max-width: 200px; overflow: hidden; text-overflow: ellipsis; white-space: nowrap;");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, context.Item.Reason)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Shows the CAE as a green chip when present, and "-" when it is null or empty. The two
    /// branches use different sequence numbers so the diff treats them as different content.
    /// </summary>
    private RenderFragment CaeCell(CellContext<CreditNoteItem> context) => builder =>
    {
        if (!string.IsNullOrEmpty(context.Item.CAE))
        {
            builder.OpenComponent<MudChip<string>>(0);
            builder.AddComponentParameter(1, "Size", (Size?)Size.Small);
            builder.AddComponentParameter(2, "Color", (Color?)Color.Success);
            builder.AddComponentParameter(3, "Class", "syrilix-chip-text");
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, context.Item.CAE)));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudText>(5);
            builder.AddComponentParameter(6, "Typo", Typo.body2);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, "-")));
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// Each lambda captures this row's CreditNoteId. The two print buttons are disabled from the
    /// guard value at render time, while the details button is always enabled.
    /// </summary>
    private RenderFragment ActionsCell(CellContext<CreditNoteItem> context) => builder =>
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Spacing", 0);
        builder.AddComponentParameter(3, "Justify", (Justify?)Justify.FlexEnd);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
        {
            BuildActionButton(stack, 0, "Reimprimir en Ticketera", Icons.Material.Filled.ReceiptLong, Color.Default, _isProcessingPrint,
                () => PrintCreditNoteInTicketPrinterAsync(context.Item.CreditNoteId));
            BuildActionButton(stack, 1, "Ver / Descargar PDF", Icons.Material.Filled.PictureAsPdf, Color.Secondary, _isProcessingPrint,
                () => ViewCreditNotePdfAsync(context.Item.CreditNoteId));
            BuildActionButton(stack, 2, "Ver Detalles", Icons.Material.Filled.Visibility, Color.Primary, false,
                () => ViewCreditNote(context.Item.CreditNoteId));
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Wraps an icon button in a tooltip inside its own region keyed by sequence. The
    /// Func&lt;Task&gt; is wrapped in an EventCallback, so the handler is awaited and the component
    /// re-renders when it finishes.
    /// </summary>
    private void BuildActionButton(RenderTreeBuilder builder, int sequence, string tooltip, string icon, Color color, bool disabled, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", tooltip);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudIconButton>(0);
            content.AddComponentParameter(1, "Icon", icon);
            content.AddComponentParameter(2, "Color", color);
            content.AddComponentParameter(3, "Size", Size.Small);
            content.AddComponentParameter(4, "Disabled", disabled);
            content.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
