/*
 * Renders the warehouse transfer list page as a hand-built render tree: a permission-guarded
 * header with export and create buttons, a filter toolbar, and a server-paged MudDataGrid. The
 * filter fields _searchNumber, _fromWarehouseId, _status and _dateRange are shared state. Each
 * toolbar handler writes one of them and then asks the grid to reload, and the grid calls
 * ServerReload, which turns the current values into a SearchTransferRequest for the transfer
 * service. The grid reference is set only by the reference capture during rendering, so every
 * reload call relies on the page having rendered first. ExportToPdf rebuilds the same request with
 * a large page size and sends the rows to the report service, while completing a transfer or
 * closing the create dialog without cancelling triggers a fresh reload.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Utils.Extensions;

namespace Syrilix.ERP.Desk.Components.Pages.Inventory.Warehouses;

/// <summary>
/// Página de gestión de Transferencias de Mercancía entre Almacenes.
/// Contiene el listado reactivo y el host del diálogo modal de Creación.
/// </summary>
[Route("/warehouse-transfers")]
public class WarehouseTransfers : ComponentBase
{
	/// <summary>
	/// Permission code used by every PermissionGuard on the page and by the export check. The
	/// page-level guard uses it with no action, and the buttons pair it with Export, Create or
	/// Edit.
	/// </summary>
	private const string TransferPermission = "ERP_INV_TRANSFER";
	/// <summary>
	/// Bare attribute name added to every plain HTML element rendered below, so stylesheet rules
	/// scoped to this attribute match those elements. MudBlazor components rendered here are not
	/// given it.
	/// </summary>
	private const string CssScope = "b-rfjj54w79r";

	/// <summary>
	/// SVG path markup passed directly to the Icon and StartIcon parameters of MudIcon, MudButton
	/// and MudIconButton. SwapIcon decorates the page title, and the other three decorate the PDF,
	/// create and complete buttons.
	/// </summary>
	private const string SwapIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6.99 11L3 15l3.99 4v-3H14v-2H6.99v-3zM21 9l-3.99-4v3H10v2h7.01v3L21 9z\"/>";
	private const string PdfIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.060 0-1.920-0.86-1.92-1.92v0-15.36c0-1.060 0.86-1.92 1.92-1.92v0zM10.176 11.424c-0.019 0.038-0.278 1.69-2.016 4.502 0 0-3.36 1.747-2.563 3.053 0.643 1.037 2.227-0.038 3.59-2.573 0 0 1.747-0.614 4.070-0.787 0 0 3.706 1.661 4.214-0.106 0.499-1.786-2.938-1.382-3.552-1.2 0 0-1.92-1.296-2.4-3.082 0 0 1.094-3.792-0.586-3.744s-1.046 3.005-0.758 3.936zM10.954 12.423c0.029 0.010 0.451 1.162 1.814 2.362 0 0-2.237 0.442-3.254 0.864 0 0 0.96-1.661 1.44-3.226zM14.726 15.034c0.557-0.154 2.237 0.144 2.17 0.461-0.058 0.317-2.17-0.461-2.17-0.461zM7.939 16.8c-0.509 1.19-1.382 1.92-1.603 1.92s0.672-1.536 1.603-1.920zM10.954 10.147c0-0.067-0.346-2.112 0-2.064 0.518 0.077 0 1.997 0 2.064z\"/>";
	private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>";
	private const string CheckIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";

	/// <summary>
	/// Assigned by the reference capture in RenderPage and null! until the first render. The filter
	/// handlers that call ReloadServerData depend on the grid having been rendered.
	/// </summary>
	private MudDataGrid<TransferSummaryDto> _dataGrid = null!;
	/// <summary>
	/// The default window runs from one month before today to today, using date-only values from
	/// DateTime.Today. OnClearFiltersAsync restores this same window.
	/// </summary>
	private DateRange _dateRange = new(DateTime.Today.AddMonths(-1), DateTime.Today);
	/// <summary>
	/// A null filter value means no restriction on that field, except _status, which ServerReload
	/// sends as an empty string when null.
	/// </summary>
	private Guid? _fromWarehouseId;
	private string? _status;
	private string? _searchNumber;

	[Inject] private IJSRuntime JSRuntime { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IWarehouseTransferService TransferService { get; set; } = null!;
	[Inject] private IPermissionService PermissionService { get; set; } = null!;
	[Inject] private IReportService ReportService { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		try
		{
			// Permissions are loaded once here, and the HasPermission check in ExportToPdf reads
			// from them. A failure is reported in a snackbar and the page still renders.
			await PermissionService.LoadPermissionsAsync();
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
		}
	}

	// ===== REGIÓN: CARGA DE DATOS DE TABLA DEL REPOSITORIO =====

	private async Task<GridData<TransferSummaryDto>> ServerReload(GridState<TransferSummaryDto> state, CancellationToken ct)
	{
		try
		{
			// The request is built fresh on each grid call from the current filter fields, so a
			// reload always reflects the latest toolbar values. Each date bound is converted by
			// its extension helper only when that end of the range is set; otherwise it stays
			// null.
			SearchTransferRequest request = new()
			{
				FromWarehouseId = _fromWarehouseId,
				StatusCode = _status ?? string.Empty,
				DateFrom = _dateRange.Start?.ToLocalUtcStart(),
				DateTo = _dateRange.End?.ToLocalUtcEndInclusive(),
				TransferNumber = _searchNumber
			};

			// Copies the grid's paging and sorting state into the request, passing "TransferNumber
			// desc" as the second argument.
			request.MapState(state, "TransferNumber desc");

			var result = await TransferService.SearchWarehouseTransfersAsync(request);
			if (result.Status)
			{
				return result.ToGridData();
			}
			// A failed result shows the service's message and yields an empty grid instead of
			// throwing, so the grid stays usable for the next reload.
			Snackbar.Add(result.Error.ErrorMessage, MudBlazor.Severity.Error);
			return new GridData<TransferSummaryDto>();
		}
		catch (Exception ex)
		{
			// Any exception, including one from the service call, is shown with its message and
			// turned into an empty result with zero total items.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			return new GridData<TransferSummaryDto> { TotalItems = 0, Items = Array.Empty<TransferSummaryDto>() };
		}
	}

	// ===== REGIÓN: EVENTOS DE BÚSQUEDA (INSTANTÁNEA) =====

	private async Task OnSearchNumberChanged(string? value)
	{
		// Each value the text field reports is stored and immediately triggers a server reload
		// filtered by that number.
		_searchNumber = value;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnFromWarehouseChanged(Guid? warehouseId)
	{
		// Selecting a different origin warehouse reloads at once. A null id removes the warehouse
		// filter from the next request.
		_fromWarehouseId = warehouseId;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnStatusChanged(string? status)
	{
		// A null status here is sent as an empty string by ServerReload.
		_status = status;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnClearFiltersAsync()
	{
		// Every filter field is reset, including the date range back to its initial one-month
		// window, and then the grid reloads once. The toolbar inputs are bound to these fields, so
		// they show the cleared values on the next render.
		_searchNumber = null;
		_fromWarehouseId = null;
		_status = null;
		_dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);
		await _dataGrid.ReloadServerData();
	}

	// ===== REGIÓN: EXTENSIONES Y ACCIONES =====

	private static Color GetStatusColor(string? status)
	{
		// Maps the four status codes offered by the status filter to chip colors; for example,
		// "InTransit" gives Color.Info. Null or any other code falls through to Color.Default.
		return status switch
		{
			"Pending" => Color.Warning,
			"InTransit" => Color.Info,
			"Completed" => Color.Success,
			"Cancelled" => Color.Error,
			_ => Color.Default
		};
	}

	private async Task CompleteTransfer(Guid transferId)
	{
		try
		{
			// Only a successful completion reloads the grid, which refreshes the row's status and
			// its action buttons. On failure, the grid stays as it was and only the error message
			// is shown.
			var result = await TransferService.CompleteAsync(transferId);
			if (result.Status)
			{
				Snackbar.Add("Transferencia completada correctamente", Severity.Success);
				await _dataGrid.ReloadServerData();
			}
			else
			{
				Snackbar.Add(result.Error.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
	}

	private async Task OpenCreateDialog()
	{
		var parameters = new DialogParameters { { "TransferId", null } };
		var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<TransferFormDialog>("Nueva Transferencia", parameters, options);
		var result = await dialog.Result;

		// The grid reloads only when the dialog closes with a non-null, non-cancelled result, so
		// dismissing it leaves the current page untouched.
		if (result != null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	// ===== REGIÓN: PDF EXPORT =====

	private async Task ExportToPdf()
	{
		// The export button is already wrapped in a PermissionGuard for Export. This check repeats
		// that rule inside the handler, using the permissions loaded in OnInitializedAsync.
		if (!PermissionService.HasPermission(TransferPermission, PermissionAction.Export))
		{
			Snackbar.Add("No tiene permisos para exportar transferencias de depósito.", Severity.Error);
			return;
		}

		try
		{
			Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);

            // Uses the same filter mapping as ServerReload but without MapState, so grid sorting
            // and the current page are not applied. Keep both copies in step when a filter is
            // added or changed.
            SearchTransferRequest request = new()
            {
                FromWarehouseId = _fromWarehouseId,
                StatusCode = _status ?? string.Empty,
                DateFrom = _dateRange.Start?.ToLocalUtcStart(),
                DateTo = _dateRange.End?.ToLocalUtcEndInclusive(),
                TransferNumber = _searchNumber
            };
            // Asks for a single page of 10000 rows instead of the grid's page size. Rows beyond
            // that one page are not requested.
            request.PageSize = 10000;

			var response = await TransferService.SearchWarehouseTransfersAsync(request);
			// A null response, a failed status or null data all become an empty list, which ends
			// the export with a warning just below.
			var items = response != null && response.Status && response.Data != null ? response.Data.Items.ToList() : new List<TransferSummaryDto>();

			if (!items.Any())
			{
				Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "transferencias");
				return;
			}

			// 2. Definir cabeceras de tabla
			List<string> headers = new()
			{
				"Número", "Desde", "Hacia", "Fecha", "Estado", "Items"
			};

			// 3. Proyectar filas de datos
			List<List<string>> data = items.Select(t => new List<string>
			{
				t.TransferNumber ?? string.Empty,
				t.FromWarehouseName ?? string.Empty,
				t.ToWarehouseName ?? string.Empty,
				t.TransferDate.ToString("dd/MM/yyyy"),
				t.StatusCode ?? string.Empty,
				t.ItemsCount.ToString()
			}).ToList();

			// 4. Generar PDF llamando al servicio de reportes
			var pdfBytes = await ReportService.GenerateGenericListPdfAsync(
				"warehouse-transfers",
				"LISTADO DE TRANSFERENCIAS",
				"Listado_Transferencias",
				headers,
				data);

			// 5. Descargar/Abrir en Browser
			if (pdfBytes is not null && pdfBytes.Length > 0) // Guard: byte array não vazio
			{
				// The name is stamped with local time to the second; for example, an export at
				// 14:05:09 gives a name ending in _140509.pdf. Only exports made within the same
				// second share a name.
				var fileName = $"Listado_Transferencias_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";
				// Hands the bytes, file name and MIME type to the browser-side
				// fileDownload.downloadFile function. The success message is shown only after that
				// call returns without throwing.
				await JSRuntime.InvokeVoidAsync("fileDownload.downloadFile", pdfBytes, fileName, "application/pdf");
				Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
			}
			else
			{
				Snackbar.Add(Err.Ui.PdfGenerateError, Severity.Error); // Erro: bytes nulos/vazios retornados
			}
		}
		catch (Exception ex)
		{
			// Exceptions from the search, the report service or the JavaScript call all end here
			// and are shown with their message.
			Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
		}
	}

	// ===== REGIÓN: MÉTODOS DE EVENTOS DE UI =====

	private async Task OnDateRangeChangedAsync()
	{
		// Si el DataGrid está cargado, lo recargamos
		if (_dataGrid is not null)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	// ===== REGIÓN: MAQUETACIÓN =====

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Wraps the whole page in a PermissionGuard that gets only the permission code and no
		// Access value. RenderPage is passed as its ChildContent, so the page content is built
		// only when the guard renders that fragment.
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", TransferPermission);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderPage);
		builder.CloseComponent();
	}

	private void RenderPage(RenderTreeBuilder builder)
	{
		// Sequence numbers in this method are constants that increase in source order, and the
		// renderer uses them to match frames between renders. Nested RenderFragment lambdas start
		// again at 0 because each one builds its own fragment.
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "inventory-container");
		builder.AddAttribute(2, CssScope);

		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "inventory-header");
		builder.AddAttribute(5, CssScope);

		builder.OpenElement(6, "div");
		builder.AddAttribute(7, "class", "header-info");
		builder.AddAttribute(8, CssScope);
		builder.OpenElement(9, "h1");
		builder.AddAttribute(10, "class", "header-title d-flex align-center gap-2");
		builder.AddAttribute(11, CssScope);
		builder.OpenComponent<MudIcon>(12);
		builder.AddComponentParameter(13, "Icon", SwapIcon);
		builder.AddComponentParameter(14, "Size", Size.Large);
		builder.CloseComponent();
		builder.AddContent(15, "Transferencias entre Depósitos");
		builder.CloseElement();
		builder.OpenElement(16, "p");
		builder.AddAttribute(17, "class", "header-subtitle");
		builder.AddAttribute(18, CssScope);
		builder.AddContent(19, "Gestión y administración de Transferencias entre Depósitos en el sistema.");
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(20, "div");
		builder.AddAttribute(21, "class", "header-actions");
		builder.AddAttribute(22, CssScope);

		// Each header button sits in its own guard that pairs the page permission with one action:
		// Export here and Create below. Both guards set ShowMessage to false.
		builder.OpenComponent<PermissionGuard>(23);
		builder.AddComponentParameter(24, "Permission", TransferPermission);
		builder.AddComponentParameter(25, "Access", PermissionAction.Export);
		builder.AddComponentParameter(26, "ShowMessage", false);
		builder.AddComponentParameter(27, "ChildContent", (RenderFragment)(guard =>
		{
			guard.OpenComponent<MudButton>(0);
			guard.AddComponentParameter(1, "Variant", Variant.Outlined);
			guard.AddComponentParameter(2, "Color", Color.Error);
			guard.AddComponentParameter(3, "StartIcon", PdfIcon);
			// Creating the callback with this as receiver makes the component re-render after
			// ExportToPdf completes. The create button below works the same way.
			guard.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ExportToPdf));
			guard.AddComponentParameter(5, "Size", Size.Small);
			guard.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "PDF")));
			guard.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<PermissionGuard>(28);
		builder.AddComponentParameter(29, "Permission", TransferPermission);
		builder.AddComponentParameter(30, "Access", PermissionAction.Create);
		builder.AddComponentParameter(31, "ShowMessage", false);
		builder.AddComponentParameter(32, "ChildContent", (RenderFragment)(guard =>
		{
			guard.OpenComponent<MudButton>(0);
			guard.AddComponentParameter(1, "Variant", Variant.Filled);
			guard.AddComponentParameter(2, "Color", Color.Primary);
			guard.AddComponentParameter(3, "StartIcon", AddIcon);
			guard.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
			guard.AddComponentParameter(5, "Size", Size.Medium);
			guard.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Nueva Transferencia")));
			guard.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<ScreenHelpButton>(33);
		builder.AddComponentParameter(34, "Topic", "inventario/transferencias");
		builder.AddComponentParameter(35, "Title", "Transferencias entre Depósitos");
		builder.CloseComponent();

		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(36, "div");
		builder.AddAttribute(37, "class", "app-grid-wrapper shadow-lg");
		builder.AddAttribute(38, CssScope);

		builder.OpenComponent<MudDataGrid<TransferSummaryDto>>(39);
		// The grid fetches rows through ServerReload on paging, on sort changes and on every
		// ReloadServerData call. It passes its GridState and a cancellation token, and
		// ServerReload does not forward the token to the service.
		builder.AddComponentParameter(40, "ServerData", new Func<GridState<TransferSummaryDto>, CancellationToken, Task<GridData<TransferSummaryDto>>>(ServerReload));
		builder.AddComponentParameter(41, "Filterable", false);
		builder.AddComponentParameter(42, "SortMode", SortMode.Multiple);
		builder.AddComponentParameter(43, "Class", "app-premium-grid flex-grow-1");
		builder.AddComponentParameter(44, "FixedHeader", true);
		builder.AddComponentParameter(45, "Height", "100%");
		builder.AddComponentParameter(46, "Hover", true);
		builder.AddComponentParameter(47, "Striped", true);
		builder.AddComponentParameter(48, "Dense", true);
		builder.AddComponentParameter(49, "Outlined", false);
		builder.AddComponentParameter(50, "Elevation", 0);
		// The toolbar and the column definitions are built by separate methods and passed to the
		// grid as fragments.
		builder.AddComponentParameter(51, "ToolBarContent", (RenderFragment)RenderToolbar);
		builder.AddComponentParameter(52, "Columns", (RenderFragment)RenderColumns);
		builder.AddComponentParameter(53, "PagerContent", (RenderFragment)(pager =>
		{
			pager.OpenComponent<MudDataGridPager<TransferSummaryDto>>(0);
			pager.CloseComponent();
		}));
		// Stores the grid instance on each render; this is the only place _dataGrid is assigned.
		builder.AddComponentReferenceCapture(54, grid => _dataGrid = (MudDataGrid<TransferSummaryDto>)grid);
		builder.CloseComponent();

		builder.CloseElement();
		builder.CloseElement();
	}

	private void RenderToolbar(RenderTreeBuilder builder)
	{
		// Filters are laid out in a MudGrid. On md screens the four inputs take 3 + 3 + 2 + 4 = 12
		// columns, one full row, and on sm each takes half a row. The button row below spans 12
		// columns at every size.
		builder.OpenComponent<MudGrid>(0);
		builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(0);
			grid.AddComponentParameter(1, "xs", 12);
			grid.AddComponentParameter(2, "sm", 6);
			grid.AddComponentParameter(3, "md", 3);
			grid.AddComponentParameter(4, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudTextField<string>>(0);
				item.AddComponentParameter(1, "Value", _searchNumber);
				// Every value change goes to OnSearchNumberChanged, which stores the text and
				// reloads the grid.
				item.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnSearchNumberChanged));
				item.AddComponentParameter(3, "Label", "Número");
				item.AddComponentParameter(4, "Variant", Variant.Outlined);
				item.AddComponentParameter(6, "Margin", Margin.Dense);
				item.AddComponentParameter(7, "Clearable", true);
				// An adornment click reloads with the current filters without changing
				// _searchNumber.
				item.AddComponentParameter(8, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _dataGrid.ReloadServerData()));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(5);
			grid.AddComponentParameter(6, "xs", 12);
			grid.AddComponentParameter(7, "sm", 6);
			grid.AddComponentParameter(8, "md", 3);
			grid.AddComponentParameter(9, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<WarehouseAutocomplete>(0);
				item.AddComponentParameter(1, "SelectedWarehouseId", _fromWarehouseId);
				// Choosing a warehouse goes through OnFromWarehouseChanged, which stores the id
				// before reloading.
				item.AddComponentParameter(2, "SelectedWarehouseIdChanged", EventCallback.Factory.Create<Guid?>(this, OnFromWarehouseChanged));
				item.AddComponentParameter(3, "Label", "Depósito Origen");
				item.AddComponentParameter(4, "Variant", Variant.Outlined);
				item.AddComponentParameter(5, "Dense", true);
				item.AddComponentParameter(6, "Margin", (Margin?)Margin.Dense);
				item.AddComponentParameter(7, "Clearable", true);
				item.AddComponentParameter(8, "OnlyActive", true);
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(10);
			grid.AddComponentParameter(11, "xs", 12);
			grid.AddComponentParameter(12, "sm", 6);
			grid.AddComponentParameter(13, "md", 2);
			grid.AddComponentParameter(14, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudSelect<string>>(0);
				item.AddComponentParameter(1, "Label", "Estado");
				item.AddComponentParameter(2, "Value", _status);
				item.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, OnStatusChanged));
				item.AddComponentParameter(4, "Clearable", true);
				item.AddComponentParameter(5, "Variant", Variant.Outlined);
				item.AddComponentParameter(6, "Dense", true);
				item.AddComponentParameter(7, "Margin", Margin.Dense);
				// Option values are the status codes that ServerReload sends and GetStatusColor
				// maps. The second text argument is only the label shown to the user.
				item.AddComponentParameter(8, "ChildContent", (RenderFragment)(select =>
				{
					RenderStatusOption(select, 0, "Pending", "Pendiente");
					RenderStatusOption(select, 1, "InTransit", "En Tránsito");
					RenderStatusOption(select, 2, "Completed", "Completada");
					RenderStatusOption(select, 3, "Cancelled", "Cancelada");
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(15);
			grid.AddComponentParameter(16, "xs", 12);
			grid.AddComponentParameter(17, "sm", 6);
			grid.AddComponentParameter(18, "md", 4);
			grid.AddComponentParameter(19, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<SyrilixDateRangePicker>(0);
				item.AddComponentParameter(1, "Label", "Rango de Fechas");
				item.AddComponentParameter(2, "DateRange", _dateRange);
				// The lambda stores the new range before OnDateRangeChangedAsync reloads, so
				// ServerReload reads the new dates and not the previous ones.
				item.AddComponentParameter(3, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, async value =>
				{
					_dateRange = value;
					await OnDateRangeChangedAsync();
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(20);
			grid.AddComponentParameter(21, "xs", 12);
			grid.AddComponentParameter(22, "Class", "d-flex justify-end gap-2 align-center");
			grid.AddComponentParameter(23, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudButton>(0);
				item.AddComponentParameter(1, "Variant", Variant.Text);
				item.AddComponentParameter(2, "Color", Color.Default);
				// Clearing goes through OnClearFiltersAsync, which resets all four filter fields
				// before a single reload.
				item.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
				item.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Limpiar Filtros")));
				item.CloseComponent();

				item.OpenComponent<MudButton>(5);
				item.AddComponentParameter(6, "Variant", Variant.Filled);
				item.AddComponentParameter(7, "Color", Color.Primary);
				// Buscar reloads with whatever the filter fields currently hold. The inputs above
				// already reload on change, so this reruns the current query.
				item.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _dataGrid.ReloadServerData()));
				item.AddComponentParameter(9, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Buscar")));
				item.CloseComponent();
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private static void RenderStatusOption(RenderTreeBuilder builder, int key, string value, string text)
	{
		// OpenRegion gives each option its own sequence space under the caller's key 0 to 3. This
		// lets the fixed inner numbers 0 to 2 repeat across the four calls without clashing.
		builder.OpenRegion(key);
		builder.OpenComponent<MudSelectItem<string>>(0);
		builder.AddComponentParameter(1, "Value", value);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private void RenderColumns(RenderTreeBuilder builder)
	{
		// Each column reads its value through a property expression. Because the grid uses
		// ServerData, sort changes reach ServerReload through the GridState instead of being
		// applied locally.
		builder.OpenComponent<PropertyColumn<TransferSummaryDto, string>>(0);
		builder.AddComponentParameter(1, "Property", (Expression<Func<TransferSummaryDto, string>>)(x => x.TransferNumber));
		builder.AddComponentParameter(2, "Title", "Número");
		builder.AddComponentParameter(3, "Sortable", true);
		builder.AddComponentParameter(4, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<TransferSummaryDto, string>>(5);
		builder.AddComponentParameter(6, "Property", (Expression<Func<TransferSummaryDto, string>>)(x => x.FromWarehouseName));
		builder.AddComponentParameter(7, "Title", "Desde");
		builder.AddComponentParameter(8, "Sortable", true);
		builder.AddComponentParameter(9, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<TransferSummaryDto, string>>(10);
		builder.AddComponentParameter(11, "Property", (Expression<Func<TransferSummaryDto, string>>)(x => x.ToWarehouseName));
		builder.AddComponentParameter(12, "Title", "Hacia");
		builder.AddComponentParameter(13, "Sortable", true);
		builder.AddComponentParameter(14, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<TransferSummaryDto, DateTime>>(15);
		builder.AddComponentParameter(16, "Property", (Expression<Func<TransferSummaryDto, DateTime>>)(x => x.TransferDate));
		builder.AddComponentParameter(17, "Title", "Fecha");
		builder.AddComponentParameter(18, "Format", "dd/MM/yyyy");
		builder.AddComponentParameter(19, "Sortable", true);
		builder.AddComponentParameter(20, "Filterable", false);
		builder.CloseComponent();

		// The status column has no Property, so SortBy supplies StatusCode as the value the grid
		// uses for this column's sort definition.
		builder.OpenComponent<TemplateColumn<TransferSummaryDto>>(21);
		builder.AddComponentParameter(22, "Title", "Estado");
		builder.AddComponentParameter(23, "Sortable", true);
		builder.AddComponentParameter(24, "SortBy", new Func<TransferSummaryDto, object>(x => x.StatusCode));
		builder.AddComponentParameter(25, "CellTemplate", (RenderFragment<CellContext<TransferSummaryDto>>)RenderStatusCell);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<TransferSummaryDto, int>>(26);
		builder.AddComponentParameter(27, "Property", (Expression<Func<TransferSummaryDto, int>>)(x => x.ItemsCount));
		builder.AddComponentParameter(28, "Title", "Items");
		builder.AddComponentParameter(29, "Sortable", true);
		builder.CloseComponent();

		// The actions column is right-aligned, not sortable, and its cells come from
		// RenderActionsCell.
		builder.OpenComponent<TemplateColumn<TransferSummaryDto>>(30);
		builder.AddComponentParameter(31, "Title", "Acciones");
		builder.AddComponentParameter(32, "Sortable", false);
		builder.AddComponentParameter(33, "Filterable", false);
		builder.AddComponentParameter(34, "CellStyle", "text-align: right");
		builder.AddComponentParameter(35, "CellTemplate", (RenderFragment<CellContext<TransferSummaryDto>>)RenderActionsCell);
		builder.CloseComponent();
	}

	/// <summary>
	/// Each row shows its raw StatusCode in a small chip colored by GetStatusColor; for example,
	/// "Cancelled" gets Color.Error. The Spanish labels from the status filter are not used here.
	/// </summary>
	private RenderFragment RenderStatusCell(CellContext<TransferSummaryDto> context) => builder =>
	{
		builder.OpenComponent<MudChip<string>>(0);
		builder.AddComponentParameter(1, "Size", (Size?)Size.Small);
		builder.AddComponentParameter(2, "Color", (Color?)GetStatusColor(context.Item.StatusCode));
		builder.AddComponentParameter(3, "Class", "syrilix-chip-text");
		builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, context.Item.StatusCode)));
		builder.CloseComponent();
	};

	private RenderFragment RenderActionsCell(CellContext<TransferSummaryDto> context) => builder =>
	{
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Row", true);
		builder.AddComponentParameter(2, "Spacing", 0);
		builder.AddComponentParameter(3, "Justify", (Justify?)Justify.FlexEnd);
		builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
		{
			// Only rows in Pending or InTransit get the complete button, and only under the Edit
			// action. Rows with Completed, Cancelled or any other code render an empty stack.
			if (context.Item.StatusCode is "Pending" or "InTransit")
			{
				stack.OpenComponent<PermissionGuard>(0);
				stack.AddComponentParameter(1, "Permission", TransferPermission);
				stack.AddComponentParameter(2, "Access", PermissionAction.Edit);
				stack.AddComponentParameter(3, "ShowMessage", false);
				stack.AddComponentParameter(4, "ChildContent", (RenderFragment)(guard =>
				{
					guard.OpenComponent<MudTooltip>(0);
					guard.AddComponentParameter(1, "Text", "Completar");
					guard.AddComponentParameter(2, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(0);
						tooltip.AddComponentParameter(1, "Icon", CheckIcon);
						tooltip.AddComponentParameter(2, "Color", Color.Success);
						tooltip.AddComponentParameter(3, "Size", Size.Small);
						// The lambda captures this row's TransferId, so a click completes the
						// transfer of the row the button was rendered for.
						tooltip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CompleteTransfer(context.Item.TransferId)));
						tooltip.CloseComponent();
					}));
					guard.CloseComponent();
				}));
				stack.CloseComponent();
			}
		}));
		builder.CloseComponent();
	};
}
