/*
 * Renders the admin page for marks at /admin/marks as a hand-built render tree around a
 * server-paged MudBlazor data grid. The grid calls ServerReload whenever it needs rows, and that
 * method merges the search text and status filter held in fields into a SearchMarkRequest and asks
 * the mark service for one page. Toolbar buttons, the status select and the create, edit and
 * delete dialogs change those fields or the stored marks, then ask the captured grid reference to
 * reload. PDF export pulls items through the grid, turns each into a string row and downloads the
 * report bytes through JavaScript. Permission guards wrap the whole page and each action button.
 */
using System.Linq.Expressions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Admin.Mark;
using Microsoft.JSInterop;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Mark;

/// <summary>
/// Representa la página principal de gestión de marcas.
/// Proporciona funcionalidades para listar, crear, editar, eliminar marcas y exportar a PDF.
/// </summary>
[Route("/admin/marks")]
public class Marks : ComponentBase
{
    /// <summary>
    /// MarkService serves search and delete, and ReportService builds the PDF bytes.
    /// PermissionService is loaded in OnInitializedAsync and later queried directly in ExportToPdf.
    /// </summary>
    [Inject] private IMarkService MarkService { get; set; } = null!;
    [Inject] private IReportService ReportService { get; set; } = null!;
    [Inject] private IPermissionService PermissionService { get; set; } = null!;

    /// <summary>
    /// Snackbar shows every success, warning and error message on the page. DialogService hosts the
    /// form and confirmation dialogs, and JsRuntime performs the browser file download.
    /// </summary>
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    /// <summary>
    /// Referencia al componente de tabla de datos.
    /// </summary>
    private MudDataGrid<MarkItem>? _dataGrid;

    /// <summary>
    /// Cadena de búsqueda.
    /// </summary>
    private string? _searchString;

    /// <summary>
    /// Filtro por estado de marca.
    /// </summary>
    private bool? _status  = true;

    /// <summary>
    /// Método que se ejecuta cuando el componente se inicializa.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // A failure while loading permissions is caught and reported as an error snackbar carrying
        // the exception message, so initialization completes and the page still renders.
        try
        {
            // Runs once before the first render. It precedes any HasPermission call made from an
            // export click.
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    /// <summary>
    /// Método que recarga los datos del servidor.
    /// </summary>
    /// <param name="state">Estado actual de la tabla.</param>
    /// <param name="ct">Token de cancelación.</param>
    /// <returns>Resultado de la operación con los datos.</returns>
    private async Task<GridData<MarkItem>> ServerReload(GridState<MarkItem> state, CancellationToken ct)
    {
        // Takes the value of a grid filter bound to the Name property, if one exists. It yields
        // null when there is no such filter or it has no value.
        var filterValue = state.FilterDefinitions.FirstOrDefault(f => f.Column?.PropertyName == "Name")?.Value?.ToString();
        // The toolbar text wins over the column filter whenever it is non-empty. Example:
        // _searchString "ac" sends "ac"; _searchString "" with a Name filter of "x" sends "x";
        // both absent sends null.
        var searchName = string.IsNullOrEmpty(_searchString) ? filterValue : _searchString;

        var request = new SearchMarkRequest
        {
            Name = searchName,
            Active = _status
        };
        // Hands the grid's paging and sorting state, plus the sort string "Id desc", to the
        // MapState extension, which fills the remaining request fields.
        request.MapState(state, "Id desc");

        var response = await MarkService.SearchMarksAsync(request);

        // On failure the grid receives an empty GridData, so it shows no rows rather than
        // throwing, and the error text goes to a snackbar.
        if (!response.Status)
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            return new GridData<MarkItem>();
        }

        // Converts the successful response into the rows and total count the grid pages over.
        return response.ToGridData();
    }

    /// <summary>
    /// Método que realiza la búsqueda de marcas.
    /// </summary>
    /// <returns>Tarea asíncrona.</returns>
    private Task OnSearchAsync() => _dataGrid?.ReloadServerData() ?? Task.CompletedTask;

    /// <summary>
    /// Método que se ejecuta cuando cambia el filtro de estado.
    /// </summary>
    /// <param name="status">Nuevo estado seleccionado.</param>
    /// <returns>Tarea asíncrona.</returns>
    private async Task OnStatusChanged(bool? status)
    {
        // Unlike the text field, which waits for Search, a status change reloads at once. The null
        // check covers a change that arrives before the grid reference is captured.
        _status = status;
        if (_dataGrid is not null) await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Método que limpia los filtros aplicados.
    /// </summary>
    /// <returns>Tarea asíncrona.</returns>
    private async Task OnClearFiltersAsync()
    {
        // Status goes back to true, not null, matching the field's initial value, so after
        // clearing, the list shows only active marks again. The text field picks up the null value
        // on the re-render that follows the event callback.
        _searchString = null; _status = true;
        if (_dataGrid is not null) await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// Método que abre el diálogo para crear una nueva marca.
    /// </summary>
    /// <returns>Tarea asíncrona.</returns>
    private async Task OpenCreateDialog()
    {
        // The same MarkFormDialog serves create and edit. Only the title and the MarkId parameter
        // differ: null here, the row's Guid in OpenEditDialog.
        var parameters = new DialogParameters { ["MarkId"] = null };
        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
        var dialog = await DialogService.ShowAsync<MarkFormDialog>("Nueva Marca", parameters, options);
        var result = await dialog.Result;
        // The property pattern is false for a null result as well as a canceled one, so the grid
        // reloads only after the dialog is closed with a result.
        if (result is { Canceled: false })
        {
            if (_dataGrid is not null) await _dataGrid.ReloadServerData();
        }
    }

    /// <summary>
    /// Método que abre el diálogo para editar una marca existente.
    /// </summary>
    /// <param name="markId">Identificador de la marca a editar.</param>
    /// <returns>Tarea asíncrona.</returns>
    private async Task OpenEditDialog(Guid markId)
    {
        // Passes the Guid of the clicked row, captured by the closure in the actions column.
        var parameters = new DialogParameters { ["MarkId"] = markId };
        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
        var dialog = await DialogService.ShowAsync<MarkFormDialog>("Editar Marca", parameters, options);
        var result = await dialog.Result;
        // A canceled edit leaves the grid untouched. Any other close reloads the current page from
        // the server.
        if (result is { Canceled: false })
        {
            if (_dataGrid is not null) await _dataGrid.ReloadServerData();
        }
    }

    /// <summary>
    /// Método que abre el diálogo de confirmación para eliminar una marca.
    /// </summary>
    /// <param name="markId">Identificador de la marca a eliminar.</param>
    /// <returns>Tarea asíncrona.</returns>
    private async Task OpenDeleteDialog(Guid markId)
    {
        // Keys are matched to ConfirmDialog parameters by name at run time. A renamed parameter
        // there is not caught by the compiler.
        var parameters = new DialogParameters
        {
            ["ContentText"] = "¿Está seguro de que desea eliminar esta marca?",
            ["ButtonText"] = "Eliminar",
            ["Color"] = Color.Error
        };
        var options = new DialogOptions { MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true };
        var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options);
        var result = await dialog.Result;

        if (result is { Canceled: false })
        {
            // The delete request is sent only after the user confirms. Until then nothing changes
            // on the server.
            var response = await MarkService.DeleteMarkAsync(markId);
            if (response.Status)
            {
                Snackbar.Add("Marca eliminada correctamente", Severity.Success);
                // Reloads after a successful delete so the removed mark disappears and the total
                // count updates.
                if (_dataGrid is not null) await _dataGrid.ReloadServerData();
            }
            else
            {
                Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            }
        }
    }

    /// <summary>
    /// Exporta los registros filtrados actuales a PDF.
    /// </summary>
    /// <returns>Tarea asíncrona.</returns>
    private async Task ExportToPdf()
    {
        // Repeats the Export permission check in code, on top of the Guarded wrapper around the
        // PDF button.
        if (!PermissionService.HasPermission("ERP_INV_MARK", PermissionAction.Export))
        {
            Snackbar.Add("No tiene permisos para exportar marcas.", Severity.Error);
            return;
        }
        // Before the grid reference exists, an empty list is used, which falls into the "nothing
        // to export" warning below.
        var items = _dataGrid is null ? new List<MarkItem>() : await _dataGrid.AllServerItemsAsync();

        // An empty result stops here with a warning and never calls the report service.
        if (!items.Any())
        {
            Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "marcas");
            return;
        }

        // Only generation and download run inside this try. The permission check and the item
        // fetch above it are outside it.
        try
        {
            // The info message is shown before the report call, because the PDF request is awaited
            // and may take a while.
            Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);

            var headers = new List<string> { "ID", "Nombre", "Estado" };
            // Each row follows the header order ID, Nombre, Estado. Example: an active mark named
            // "Norte" becomes { its Guid as text, "Norte", "Activo" }.
            var rows = items.Select(m => new List<string>
            {
                m.MarkId.ToString(), m.Name, m.Active ? "Activo" : "Inactivo"
            }).ToList();

            // Passes a report key, a title, a base file name, the headers and the string rows to
            // the report service.
            var pdfBytes = await ReportService.GenerateGenericListPdfAsync(
                "marks", "LISTADO DE MARCAS", "Listado_Marcas", headers, rows);

            // A null or zero-length byte array counts as a failed generation and gets an error
            // snackbar instead of a download.
            if (pdfBytes != null && pdfBytes.Length > 0)
            {
                // The file name adds the local time as year, month, day, an underscore, then
                // hours, minutes and seconds, so repeated exports get distinct names down to the
                // second.
                var fileName = $"Listado_Marcas_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";
                // Calls the page-level JavaScript function fileDownload.downloadFile by name with
                // the bytes, file name and PDF MIME type.
                await JsRuntime.InvokeVoidAsync("fileDownload.downloadFile", pdfBytes, fileName, "application/pdf");
                Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
            }
            else
            {
                Snackbar.Add(Err.Ui.PdfGenerateError, Severity.Error);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
        }
    }

    /// <summary>
    /// Construye la interfaz de la página, protegida por el permiso de marcas.
    /// </summary>
    /// <param name="builder">Constructor del árbol de renderizado.</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The outer guard gets only the Permission key and no Access value, unlike the per-button
        // guards built by Guarded.
        builder.OpenComponent<PermissionGuard>(0);
        builder.AddComponentParameter(1, "Permission", "ERP_INV_MARK");
        // Each RenderFragment numbers its own frames from 0. Sequence numbers only have to be
        // constant and increasing within one builder so the diff can match frames between renders.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "inventory-container");
            // BuildHeader and BuildGrid are passed as method groups cast to RenderFragment and run
            // as nested fragments inside this div.
            content.AddContent(2, (RenderFragment)BuildHeader);
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "app-grid-wrapper shadow-lg");
            content.AddContent(5, (RenderFragment)BuildGrid);
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Construye la cabecera con el título y las acciones principales.
    /// </summary>
    /// <param name="builder">Constructor del árbol de renderizado.</param>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        // The header has two blocks: the title and subtitle on one side, the action buttons on the
        // other.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "inventory-header");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "header-info");
        builder.OpenElement(4, "h1");
        builder.AddAttribute(5, "class", "header-title d-flex align-center gap-2");
        builder.OpenComponent<MudIcon>(6);
        builder.AddComponentParameter(7, "Icon", Icons.Material.Filled.Label);
        builder.AddComponentParameter(8, "Size", Size.Large);
        builder.CloseComponent();
        builder.AddContent(9, "Marcas");
        builder.CloseElement();
        // Inserted as raw markup, so this HTML string is not escaped.
        builder.AddMarkupContent(10, "<p class=\"header-subtitle\">Gestión y administración de Marcas en el sistema.</p>");
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "header-actions");
        // Each header button is wrapped in Guarded with its own action, Export for PDF and Create
        // for a new mark.
        builder.AddContent(13, Guarded(PermissionAction.Export,
            HeaderButton(Variant.Outlined, Color.Error, Icons.Custom.FileFormats.FilePdf, ExportToPdf, Size.Small, "PDF")));
        builder.AddContent(14, Guarded(PermissionAction.Create,
            HeaderButton(Variant.Filled, Color.Primary, Icons.Material.Filled.Add, OpenCreateDialog, Size.Medium, "Nueva marca")));
        // The help button receives a topic path and a title, and works the same for every user.
        builder.OpenComponent<ScreenHelpButton>(15);
        builder.AddComponentParameter(16, "Topic", "catalogo/categorias_marcas");
        builder.AddComponentParameter(17, "Title", "Marcas de Productos");
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Construye la tabla de marcas con su barra de herramientas, columnas y paginador.
    /// </summary>
    /// <param name="builder">Constructor del árbol de renderizado.</param>
    private void BuildGrid(RenderTreeBuilder builder)
    {
        // Sets up the grid for server data: paging, sorting and loading all go through
        // ServerReload rather than an in-memory Items list.
        builder.OpenComponent<MudDataGrid<MarkItem>>(0);
        // The grid invokes this delegate with its current state and a cancellation token on each
        // reload.
        builder.AddComponentParameter(1, "ServerData", new Func<GridState<MarkItem>, CancellationToken, Task<GridData<MarkItem>>>(ServerReload));
        builder.AddComponentParameter(2, "Filterable", false);
        // Multiple sort mode lets several columns sort at once. The sort definitions reach the
        // request through MapState.
        builder.AddComponentParameter(3, "SortMode", SortMode.Multiple);
        builder.AddComponentParameter(4, "Class", "app-premium-grid flex-grow-1");
        builder.AddComponentParameter(5, "FixedHeader", true);
        builder.AddComponentParameter(6, "Height", "100%");
        builder.AddComponentParameter(7, "Hover", true);
        builder.AddComponentParameter(8, "Striped", true);
        builder.AddComponentParameter(9, "Dense", true);
        builder.AddComponentParameter(10, "Outlined", false);
        builder.AddComponentParameter(11, "Elevation", 0);
        // Toolbar and column content are nested fragments built by separate methods, each with its
        // own sequence numbers.
        builder.AddAttribute(12, "ToolBarContent", (RenderFragment)BuildToolbar);
        builder.AddAttribute(13, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(14, "PagerContent", (RenderFragment)(pager =>
        {
            pager.OpenComponent<MudDataGridPager<MarkItem>>(0);
            pager.CloseComponent();
        }));
        // Stores the rendered grid instance in _dataGrid. Until the first render completes the
        // field is null, which is why every reload call checks it.
        builder.AddComponentReferenceCapture(15, component => _dataGrid = (MudDataGrid<MarkItem>)component);
        builder.CloseComponent();
    }

    /// <summary>
    /// Construye la barra de filtros de la tabla.
    /// </summary>
    /// <param name="builder">Constructor del árbol de renderizado.</param>
    private void BuildToolbar(RenderTreeBuilder builder)
    {
        // At md width the three items take 4, 2 and 6 of the 12 grid columns. Below sm each item
        // takes a full row.
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(0);
            grid.AddComponentParameter(1, "xs", 12);
            grid.AddComponentParameter(2, "sm", 6);
            grid.AddComponentParameter(3, "md", 4);
            grid.AddAttribute(4, "ChildContent", (RenderFragment)BuildSearchField);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(5);
            grid.AddComponentParameter(6, "xs", 12);
            grid.AddComponentParameter(7, "sm", 6);
            grid.AddComponentParameter(8, "md", 2);
            grid.AddAttribute(9, "ChildContent", (RenderFragment)BuildStatusSelect);
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(10);
            grid.AddComponentParameter(11, "xs", 12);
            grid.AddComponentParameter(12, "md", 6);
            grid.AddComponentParameter(13, "Class", "d-flex justify-end gap-2 align-center");
            grid.AddAttribute(14, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<MudButton>(0);
                actions.AddComponentParameter(1, "Variant", Variant.Text);
                actions.AddComponentParameter(2, "Color", Color.Default);
                // Creating the callback with this as receiver makes the component re-render after
                // the handler finishes, so the cleared values show.
                actions.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
                actions.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Limpiar Filtros")));
                actions.CloseComponent();

                actions.OpenComponent<MudButton>(5);
                actions.AddComponentParameter(6, "Variant", Variant.Filled);
                actions.AddComponentParameter(7, "Color", Color.Primary);
                // Search only re-queries the server. The text is already in _searchString through
                // the field's ValueChanged.
                actions.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchAsync));
                actions.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Buscar")));
                actions.CloseComponent();
            }));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Construye el campo de búsqueda por nombre.
    /// </summary>
    /// <param name="builder">Constructor del árbol de renderizado.</param>
    private void BuildSearchField(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Label", "Buscar por Nombre");
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        builder.AddComponentParameter(3, "Adornment", Adornment.End);
        builder.AddComponentParameter(4, "AdornmentIcon", Icons.Material.Filled.Search);
        builder.AddComponentParameter(5, "Margin", Margin.Dense);
        // Immediate pushes every keystroke into _searchString, but no reload happens until Search
        // or the adornment icon is clicked.
        builder.AddComponentParameter(6, "Immediate", true);
        builder.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchAsync));
        builder.AddComponentParameter(8, "Value", _searchString);
        // The lambda only stores the text and does not reload the grid.
        builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchString = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Construye el selector del filtro por estado.
    /// </summary>
    /// <param name="builder">Constructor del árbol de renderizado.</param>
    private void BuildStatusSelect(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<bool?>>(0);
        builder.AddComponentParameter(1, "Label", "Estado");
        builder.AddComponentParameter(2, "Value", _status);
        // Routes the selection through OnStatusChanged, which stores the value and reloads in one
        // step.
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool?>(this, OnStatusChanged));
        builder.AddComponentParameter(4, "Clearable", true);
        builder.AddComponentParameter(5, "Variant", Variant.Outlined);
        builder.AddComponentParameter(6, "Dense", true);
        builder.AddComponentParameter(7, "Margin", Margin.Dense);
        builder.AddComponentParameter(8, "AnchorOrigin", Origin.BottomCenter);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(options =>
        {
            // The null option sends Active = null in the search request.
            options.AddContent(0, StatusOption(null, "Todos"));
            options.AddContent(1, StatusOption(true, "Activo"));
            options.AddContent(2, StatusOption(false, "Inactivo"));
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Construye las columnas de la tabla de marcas.
    /// </summary>
    /// <param name="builder">Constructor del árbol de renderizado.</param>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        // The Name column holds bold text through a custom cell template.
        builder.OpenComponent<PropertyColumn<MarkItem, string>>(0);
        builder.AddComponentParameter(1, "Property", (Expression<Func<MarkItem, string>>)(x => x.Name));
        builder.AddComponentParameter(2, "Title", "Nombre");
        builder.AddComponentParameter(3, "Sortable", true);
        builder.AddComponentParameter(4, "Filterable", false);
        // InitialDirection gives the grid an ascending sort on Name in its starting state, which
        // ServerReload passes on through MapState.
        builder.AddComponentParameter(5, "InitialDirection", SortDirection.Ascending);
        builder.AddComponentParameter(6, "CellTemplate", (RenderFragment<CellContext<MarkItem>>)(context => cell =>
        {
            cell.OpenComponent<MudText>(0);
            cell.AddComponentParameter(1, "Typo", Typo.body2);
            cell.AddComponentParameter(2, "Class", "fw-bold");
            cell.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Item.Name)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        // Sequence numbers jump from 0 to 7, 15 and 21 between columns. Gaps are allowed as long
        // as numbers only increase within this builder.
        builder.OpenComponent<PropertyColumn<MarkItem, int>>(7);
        builder.AddComponentParameter(8, "Property", (Expression<Func<MarkItem, int>>)(x => x.ProductCount));
        builder.AddComponentParameter(9, "Title", "Productos Asociados");
        builder.AddComponentParameter(10, "Sortable", true);
        builder.AddComponentParameter(11, "Filterable", false);
        builder.AddComponentParameter(12, "HeaderStyle", "text-align: center;");
        builder.AddComponentParameter(13, "CellStyle", "text-align: center;");
        builder.AddComponentParameter(14, "CellTemplate", (RenderFragment<CellContext<MarkItem>>)(context => cell =>
        {
            cell.OpenComponent<MudChip<string>>(0);
            cell.AddComponentParameter(1, "Size", Size.Small);
            cell.AddComponentParameter(2, "Variant", Variant.Outlined);
            // Marks with at least one product get the Info colour. A count of 0 shows the default
            // colour.
            cell.AddComponentParameter(3, "Color", context.Item.ProductCount > 0 ? Color.Info : Color.Default);
            cell.AddComponentParameter(4, "Icon", Icons.Material.Filled.Inventory2);
            cell.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Item.ProductCount)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TemplateColumn<MarkItem>>(15);
        builder.AddComponentParameter(16, "Sortable", true);
        // A template column has no bound property, so SortBy supplies the sort key, boxing Active
        // to object.
        builder.AddComponentParameter(18, "SortBy", new Func<MarkItem, object>(x => x.Active));
        builder.AddComponentParameter(19, "Title", "Estado");
        builder.AddComponentParameter(20, "CellTemplate", (RenderFragment<CellContext<MarkItem>>)(context => cell =>
        {
            cell.OpenComponent<MudChip<string>>(0);
            cell.AddComponentParameter(1, "Size", Size.Small);
            cell.AddComponentParameter(2, "Color", context.Item.Active ? Color.Success : Color.Error);
            cell.AddComponentParameter(3, "Class", "syrilix-chip-text");
            cell.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Item.Active ? "Activo" : "Inactivo")));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        // The actions column is neither sortable nor filterable. Its buttons act on the row's
        // MarkId.
        builder.OpenComponent<TemplateColumn<MarkItem>>(21);
        builder.AddComponentParameter(22, "Title", "Acciones");
        builder.AddComponentParameter(23, "Sortable", false);
        builder.AddComponentParameter(24, "Filterable", false);
        builder.AddComponentParameter(25, "CellStyle", "text-align: center");
        builder.AddComponentParameter(26, "CellTemplate", (RenderFragment<CellContext<MarkItem>>)(context => cell =>
        {
            cell.OpenComponent<MudStack>(0);
            cell.AddComponentParameter(1, "Row", true);
            cell.AddComponentParameter(2, "Spacing", 0);
            cell.AddComponentParameter(3, "Justify", Justify.Center);
            cell.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
            {
                // Each row button is guarded separately, Edit and Delete, with the same silent
                // wrapper used for the header buttons.
                stack.AddContent(0, Guarded(PermissionAction.Edit,
                    ActionButton("Editar", Icons.Material.Filled.Edit, Color.Primary, () => OpenEditDialog(context.Item.MarkId))));
                stack.AddContent(1, Guarded(PermissionAction.Delete,
                    ActionButton("Eliminar", Icons.Material.Filled.Delete, Color.Error, () => OpenDeleteDialog(context.Item.MarkId))));
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Envuelve un contenido en una verificación silenciosa del permiso de marcas.
    /// </summary>
    /// <param name="access">Acción requerida.</param>
    /// <param name="content">Contenido protegido.</param>
    /// <returns>Fragmento de renderizado.</returns>
    private static RenderFragment Guarded(PermissionAction access, RenderFragment content) => builder =>
    {
        // Uses the same permission key as the page, narrowed by the given action, and sets
        // ShowMessage to false for the wrapped content.
        builder.OpenComponent<PermissionGuard>(0);
        builder.AddComponentParameter(1, "Permission", "ERP_INV_MARK");
        builder.AddComponentParameter(2, "Access", access);
        builder.AddComponentParameter(3, "ShowMessage", false);
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
    };

    /// <summary>
    /// Crea un botón de la cabecera.
    /// </summary>
    /// <returns>Fragmento de renderizado.</returns>
    private RenderFragment HeaderButton(Variant variant, Color color, string icon, Func<Task> onClick, Size size, string text) => builder =>
    {
        // Builds a MudButton from the given variant, colour, start icon, size and label text.
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Variant", variant);
        builder.AddComponentParameter(2, "Color", color);
        builder.AddComponentParameter(3, "StartIcon", icon);
        // The click callback is bound to this component, so the page re-renders after the async
        // handler finishes.
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddComponentParameter(5, "Size", size);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(label => label.AddContent(0, text)));
        builder.CloseComponent();
    };

    /// <summary>
    /// Crea un botón de acción de fila con su tooltip.
    /// </summary>
    /// <returns>Fragmento de renderizado.</returns>
    private RenderFragment ActionButton(string tooltip, string icon, Color color, Func<Task> onClick) => builder =>
    {
        // Puts the icon button inside a tooltip that shows the action name, since the button
        // itself has no text.
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", tooltip);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<MudIconButton>(0);
            inner.AddComponentParameter(1, "Icon", icon);
            inner.AddComponentParameter(2, "Color", color);
            inner.AddComponentParameter(3, "Size", Size.Small);
            inner.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Crea una opción del selector de estado.
    /// </summary>
    /// <param name="value">Valor de la opción.</param>
    /// <param name="text">Texto mostrado.</param>
    /// <returns>Fragmento de renderizado.</returns>
    private static RenderFragment StatusOption(bool? value, string text) => builder =>
    {
        builder.OpenComponent<MudSelectItem<bool?>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(label => label.AddContent(0, text)));
        builder.CloseComponent();
    };
}
