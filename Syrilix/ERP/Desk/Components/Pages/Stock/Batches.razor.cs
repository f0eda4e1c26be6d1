/*
 * Shows stock batches at /stock/batches in a MudBlazor data grid that loads each page from the
 * server, and builds all of its markup in C# through BuildRenderTree. A PermissionGuard on the
 * batch permission wraps the whole page, and the create, edit and delete buttons each sit in a
 * further guard that adds an access action. The toolbar inputs write the filter values into three
 * fields, and ServerReload reads them when the grid asks for data. Searching, clearing filters and
 * closing a create, edit or delete dialog without cancelling all reload the grid through the
 * _dataGrid reference, which is captured while the grid renders.
 */
using System.Linq.Expressions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Stock.Batch;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

[Route("/stock/batches")]
public class Batches : ComponentBase
{
	/// <summary>
	/// Permission key shared by the page guard, the create-button guard and every row action guard,
	/// so one change moves all of them together.
	/// </summary>
	private const string BatchPermission = "ERP_INV_BATCH";

	/// <summary>
	/// Inline SVG markup passed to MudIcon as its Icon value in the page header.
	/// </summary>
	private const string HeaderIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M3,11h8V3H3V11z M5,5h4v4H5V5z\"/><path d=\"M3,21h8v-8H3V21z M5,15h4v4H5V15z\"/><path d=\"M13,3v8h8V3H13z M19,9h-4V5h4V9z\"/><rect height=\"2\" width=\"2\" x=\"19\" y=\"19\"/><rect height=\"2\" width=\"2\" x=\"13\" y=\"13\"/><rect height=\"2\" width=\"2\" x=\"15\" y=\"15\"/><rect height=\"2\" width=\"2\" x=\"13\" y=\"17\"/><rect height=\"2\" width=\"2\" x=\"15\" y=\"19\"/><rect height=\"2\" width=\"2\" x=\"17\" y=\"17\"/><rect height=\"2\" width=\"2\" x=\"17\" y=\"13\"/><rect height=\"2\" width=\"2\" x=\"19\" y=\"15\"/></g></g>";

	/// <summary>
	/// Injected property. Its underscore name follows field style, but [Inject] needs a settable
	/// property.
	/// </summary>
	[Inject]
	private IBatchService _batchService { get; set; } = default!;

	[Inject]
	private IPermissionService PermissionService { get; set; } = default!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = default!;

	[Inject]
	private IDialogService DialogService { get; set; } = default!;

	/// <summary>
	/// Assigned by the reference capture in RenderGrid during rendering. Handlers use it only from
	/// buttons and dialogs that exist after that render, so the null-forgiving initializer is never
	/// dereferenced early.
	/// </summary>
	private MudDataGrid<BatchSummaryItem> _dataGrid = null!;
	/// <summary>
	/// Filter values bound to the toolbar inputs. They only take effect when the grid next calls
	/// ServerReload.
	/// </summary>
	private string? _searchString;
	private string? _productSearchTerm;
	private bool _includeBarcode;

	/// <summary>
	/// Awaits the permission load during initialization. Blazor renders the component again once
	/// this task completes.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await PermissionService.LoadPermissionsAsync();
	}

	/// <summary>
	/// Grid data callback, run by MudDataGrid on paging or sorting and on every ReloadServerData
	/// call. It copies the current filter fields into a new request with ProductId fixed to null,
	/// lets MapState add the page and sort from the grid state, and passes "ManufactureDate desc"
	/// as the default ordering string.
	/// </summary>
	private async Task<GridData<BatchSummaryItem>> ServerReload(GridState<BatchSummaryItem> state, CancellationToken ct)
	{
		var searchRequest = new SearchBatchRequest
		{
			BatchNumber = _searchString,
			ProductId = null,
			ProductSearchTerm = _productSearchTerm,
			IncludeBarcode = _includeBarcode
		};

		// DataGrid state -> search request
		searchRequest.MapState(state, "ManufactureDate desc");

		// Call API
		var response = await _batchService.SearchBatchesAsync(searchRequest, ct);

		// Return to grid
		if (response != null && response.Status)
		{
			// Only a non-null response with Status true reaches the grid as rows and a total
			// count.
			return response.ToGridData();
		}
		
		// The message falls back from the error's message, to the response message, to a fixed
		// text. A null response therefore shows the fixed text.
		Snackbar.Add(response?.Error?.ErrorMessage ?? response?.Message ?? "Error al consultar lotes.", Severity.Error);
		// Returns an empty page with TotalItems 0 instead of throwing, so a failed call leaves an
		// empty grid and the pager keeps working.
		return new GridData<BatchSummaryItem> { TotalItems = 0, Items = Array.Empty<BatchSummaryItem>() };
	}

	private Task OnSearchAsync()
	{
		// Returns the reload task directly. The same handler serves the product filter's OnSearch,
		// the text field's search adornment and the toolbar Search button.
		return _dataGrid.ReloadServerData();
	}

	private async Task OnClearFiltersAsync()
	{
		// The fields are reset before the reload so the request built in ServerReload sees the
		// cleared values. The inputs show the cleared values on the next render because their
		// Value and SearchTerm parameters come from these fields.
		_searchString = null;
		_productSearchTerm = null;
		_includeBarcode = false;
		await _dataGrid.ReloadServerData();
	}

	private async Task OpenCreateDialog()
	{
		// Opens the same dialog type as OpenEditDialog. The only differences are a null BatchId
		// and the title.
		var parameters = new DialogParameters
		{
			["BatchId"] = null
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Medium,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<BatchFormDialog>("Nuevo Lote", parameters, options);
		// Awaiting Result waits until the dialog closes.
		var result = await dialog.Result;

		// A null or cancelled result leaves the grid as it is. Any other close reloads it so the
		// new row appears.
		if (result != null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenEditDialog(Guid batchId)
	{
		// Passes the row's batch id to the dialog. The value comes from the lambda built per row
		// in RenderColumns.
		var parameters = new DialogParameters
		{
			["BatchId"] = batchId
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Medium,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<BatchFormDialog>("Editar Lote", parameters, options);
		var result = await dialog.Result;

		if (result != null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenDeleteDialog(Guid batchId)
	{
		// Confirmation dialog parameters. The delete call is made only after the dialog closes
		// without being cancelled.
		var parameters = new DialogParameters
		{
			["ContentText"] = "¿Está seguro de que desea eliminar este lote?",
			["ButtonText"] = "Eliminar",
			["Color"] = Color.Error
		};

		var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters);
		var result = await dialog.Result;

		if (result != null && !result.Canceled)
		{
			// Reached only after the user confirms.
			var response = await _batchService.DeleteAsync(batchId);
			// On success the grid reloads so the deleted row disappears. On failure the grid is
			// left unchanged and the error message, or a fixed fallback, is shown.
			if (response.Status)
			{
				Snackbar.Add("Lote eliminado correctamente", Severity.Success);
				await _dataGrid.ReloadServerData();
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar lote", Severity.Error);
			}
		}
	}

	/// <summary>
	/// Compares the status text for exact equality. For example "Vencido" gives Color.Error and
	/// "Activo" gives Color.Success, while any other text, including one that differs only in case
	/// or accents, gives Color.Default.
	/// </summary>
	private Color GetStatusColor(string status) => status switch
	{
		"Activo" => Color.Success,
		"Vencido" => Color.Error,
		"Próximo a vencer" => Color.Warning,
		_ => Color.Default
	};

	/// <summary>
	/// The outer guard is given only the permission key, with no Access value, and wraps the whole
	/// page fragment.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", BatchPermission);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPage);
		builder.CloseComponent();
	}

	/// <summary>
	/// Header and grid write into this same builder, so they use separate sequence ranges (10+ and
	/// 40+) to keep sequence numbers distinct within one frame for Blazor's diffing.
	/// </summary>
	private void RenderPage(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "inventory-container");
		RenderHeader(builder);
		RenderGrid(builder);
		builder.CloseElement();
	}

	private void RenderHeader(RenderTreeBuilder builder)
	{
		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "inventory-header");

		builder.OpenElement(12, "div");
		builder.AddAttribute(13, "class", "header-info");
		builder.OpenElement(14, "h1");
		builder.AddAttribute(15, "class", "header-title d-flex align-center gap-2");
		builder.OpenComponent<MudIcon>(16);
		builder.AddComponentParameter(17, "Icon", HeaderIcon);
		builder.AddComponentParameter(18, "Size", Size.Large);
		builder.CloseComponent();
		builder.AddContent(19, "Gestión de Lotes");
		builder.CloseElement();
		builder.AddMarkupContent(20, "<p class=\"header-subtitle\">Gestión y administración de Gestión de Lotes en el sistema.</p>");
		builder.CloseElement();

		builder.OpenElement(21, "div");
		builder.AddAttribute(22, "class", "header-actions");
		// The create button is rendered inside a guard for PermissionAction.Create, with
		// ShowMessage set to false.
		builder.OpenComponent<PermissionGuard>(23);
		builder.AddComponentParameter(24, "Permission", BatchPermission);
		builder.AddComponentParameter(25, "Access", PermissionAction.Create);
		builder.AddComponentParameter(26, "ShowMessage", false);
		builder.AddAttribute(27, "ChildContent", (RenderFragment)(guardBuilder =>
		{
			guardBuilder.OpenComponent<MudButton>(0);
			guardBuilder.AddComponentParameter(1, "Variant", Variant.Filled);
			guardBuilder.AddComponentParameter(2, "Color", Color.Primary);
			guardBuilder.AddComponentParameter(3, "StartIcon", Icons.Material.Filled.Add);
			// EventCallback built with this as receiver, so the component re-renders after
			// OpenCreateDialog finishes.
			guardBuilder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
			guardBuilder.AddComponentParameter(5, "Size", Size.Medium);
			guardBuilder.AddAttribute(6, "ChildContent", TextContent("Nuevo lote"));
			guardBuilder.CloseComponent();
		}));
		builder.CloseComponent();
		builder.OpenComponent<ScreenHelpButton>(28);
		builder.AddComponentParameter(29, "Topic", "inventario/lotes_y_series");
		builder.AddComponentParameter(30, "Title", "Gestión de Lotes");
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}

	private void RenderGrid(RenderTreeBuilder builder)
	{
		builder.OpenElement(40, "div");
		builder.AddAttribute(41, "class", "app-grid-wrapper shadow-lg");
		builder.OpenComponent<MudDataGrid<BatchSummaryItem>>(42);
		// The grid pulls its rows through ServerReload instead of receiving an Items collection.
		builder.AddComponentParameter(43, "ServerData", new Func<GridState<BatchSummaryItem>, CancellationToken, Task<GridData<BatchSummaryItem>>>(ServerReload));
		builder.AddComponentParameter(44, "Filterable", false);
		builder.AddComponentParameter(45, "SortMode", SortMode.Multiple);
		builder.AddComponentParameter(46, "Class", "app-premium-grid flex-grow-1");
		builder.AddComponentParameter(47, "FixedHeader", true);
		builder.AddComponentParameter(48, "Height", "550px");
		builder.AddComponentParameter(49, "Hover", true);
		builder.AddComponentParameter(50, "Striped", true);
		builder.AddComponentParameter(51, "Dense", true);
		builder.AddComponentParameter(52, "Outlined", false);
		builder.AddComponentParameter(53, "Elevation", 0);
		builder.AddAttribute(54, "ToolBarContent", (RenderFragment)RenderToolBar);
		builder.AddAttribute(55, "Columns", (RenderFragment)RenderColumns);
		builder.AddAttribute(56, "PagerContent", (RenderFragment)(pagerBuilder =>
		{
			pagerBuilder.OpenComponent<MudDataGridPager<BatchSummaryItem>>(0);
			pagerBuilder.CloseComponent();
		}));
		// Stores the grid instance that the search, clear and dialog handlers call
		// ReloadServerData on.
		builder.AddComponentReferenceCapture(57, grid => _dataGrid = (MudDataGrid<BatchSummaryItem>)grid);
		builder.CloseComponent();
		builder.CloseElement();
	}

	private void RenderToolBar(RenderTreeBuilder builder)
	{
		// Three toolbar cells in a 12-column grid. At md each takes 4, so 4+4+4 fills one row. At
		// sm the two filters take 6+6, and the buttons, which have no sm value, fall back to xs 12
		// on a row of their own.
		builder.OpenComponent<MudGrid>(0);
		builder.AddComponentParameter(1, "Spacing", 2);
		builder.AddComponentParameter(2, "Class", "mud-width-full");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(gridBuilder =>
		{
			gridBuilder.OpenComponent<MudItem>(0);
			gridBuilder.AddComponentParameter(1, "xs", 12);
			gridBuilder.AddComponentParameter(2, "sm", 6);
			gridBuilder.AddComponentParameter(3, "md", 4);
			gridBuilder.AddAttribute(4, "ChildContent", (RenderFragment)RenderProductFilter);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<MudItem>(5);
			gridBuilder.AddComponentParameter(6, "xs", 12);
			gridBuilder.AddComponentParameter(7, "sm", 6);
			gridBuilder.AddComponentParameter(8, "md", 4);
			gridBuilder.AddAttribute(9, "ChildContent", (RenderFragment)RenderBatchNumberSearch);
			gridBuilder.CloseComponent();

			gridBuilder.OpenComponent<MudItem>(10);
			gridBuilder.AddComponentParameter(11, "xs", 12);
			gridBuilder.AddComponentParameter(12, "md", 4);
			gridBuilder.AddComponentParameter(13, "Class", "d-flex justify-end gap-2 align-center");
			gridBuilder.AddAttribute(14, "ChildContent", (RenderFragment)RenderToolBarButtons);
			gridBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void RenderProductFilter(RenderTreeBuilder builder)
	{
		builder.OpenComponent<SyrilixProductSearchFilter>(0);
		builder.AddComponentParameter(1, "OnSearch", EventCallback.Factory.Create(this, OnSearchAsync));
		// Two-way binding pairs. The Changed callbacks only store the new values, and searching
		// stays with OnSearch or the Search buttons.
		builder.AddComponentParameter(2, "SearchTerm", _productSearchTerm);
		builder.AddComponentParameter(3, "SearchTermChanged", EventCallback.Factory.Create<string>(this, value => _productSearchTerm = value));
		builder.AddComponentParameter(4, "IncludeBarcode", _includeBarcode);
		builder.AddComponentParameter(5, "IncludeBarcodeChanged", EventCallback.Factory.Create<bool>(this, value => _includeBarcode = value));
		builder.CloseComponent();
	}

	private void RenderBatchNumberSearch(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Label", "Buscar por Número de Lote");
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Adornment", Adornment.End);
		builder.AddComponentParameter(4, "AdornmentIcon", Icons.Material.Filled.Search);
		builder.AddComponentParameter(5, "Margin", Margin.Dense);
		// Immediate updates _searchString on every keystroke instead of on blur, so a click on the
		// adornment or on Search uses the text as typed.
		builder.AddComponentParameter(6, "Immediate", true);
		builder.AddComponentParameter(7, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchAsync));
		builder.AddComponentParameter(8, "Value", _searchString);
		builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _searchString = value));
		builder.CloseComponent();
	}

	private void RenderToolBarButtons(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "Variant", Variant.Text);
		builder.AddComponentParameter(2, "Color", Color.Default);
		builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
		builder.AddComponentParameter(4, "Size", Size.Small);
		builder.AddAttribute(5, "ChildContent", TextContent("Limpiar Filtros"));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(6);
		builder.AddComponentParameter(7, "Variant", Variant.Filled);
		builder.AddComponentParameter(8, "Color", Color.Primary);
		builder.AddComponentParameter(9, "StartIcon", Icons.Material.Filled.Search);
		builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchAsync));
		builder.AddComponentParameter(11, "Size", Size.Small);
		builder.AddAttribute(12, "ChildContent", TextContent("Buscar"));
		builder.CloseComponent();
	}

	private void RenderColumns(RenderTreeBuilder builder)
	{
		Expression<Func<BatchSummaryItem, string>> batchNumber = x => x.BatchNumber;
		builder.OpenComponent<PropertyColumn<BatchSummaryItem, string>>(0);
		builder.AddComponentParameter(1, "Property", batchNumber);
		builder.AddComponentParameter(2, "Title", "Número de Lote");
		builder.AddComponentParameter(3, "Sortable", true);
		// The grid starts sorted by batch number ascending, and that sort is part of the state
		// passed to ServerReload.
		builder.AddComponentParameter(4, "InitialDirection", SortDirection.Ascending);
		builder.AddComponentParameter(5, "CellTemplate", (RenderFragment<CellContext<BatchSummaryItem>>)(context => cell =>
		{
			cell.OpenComponent<MudText>(0);
			cell.AddComponentParameter(1, "Typo", Typo.body2);
			cell.AddComponentParameter(2, "Class", "fw-bold");
			cell.AddAttribute(3, "ChildContent", TextContent(context.Item.BatchNumber));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		Expression<Func<BatchSummaryItem, string>> productName = x => x.ProductName;
		builder.OpenComponent<PropertyColumn<BatchSummaryItem, string>>(10);
		builder.AddComponentParameter(11, "Property", productName);
		builder.AddComponentParameter(12, "Title", "Producto");
		builder.AddComponentParameter(13, "Sortable", true);
		builder.AddComponentParameter(14, "CellTemplate", (RenderFragment<CellContext<BatchSummaryItem>>)(context => cell =>
		{
			cell.OpenComponent<MudStack>(0);
			cell.AddComponentParameter(1, "Spacing", 0);
			cell.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudText>(0);
				stack.AddComponentParameter(1, "Typo", Typo.body2);
				stack.AddComponentParameter(2, "Class", "fw-bold");
				stack.AddAttribute(3, "ChildContent", TextContent(context.Item.ProductName));
				stack.CloseComponent();

				stack.OpenComponent<MudText>(4);
				stack.AddComponentParameter(5, "Typo", Typo.caption);
				stack.AddComponentParameter(6, "Color", Color.Secondary);
				stack.AddAttribute(7, "ChildContent", (RenderFragment)(code =>
				{
					// Prints a fixed "Cód: " prefix followed by the product code under the product
					// name.
					code.AddContent(0, "Cód: ");
					code.AddContent(1, context.Item.ProductCode);
				}));
				stack.CloseComponent();
			}));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		Expression<Func<BatchSummaryItem, DateTime>> manufactureDate = x => x.ManufactureDate;
		builder.OpenComponent<PropertyColumn<BatchSummaryItem, DateTime>>(20);
		builder.AddComponentParameter(21, "Property", manufactureDate);
		builder.AddComponentParameter(22, "Title", "Fecha Fabricación");
		// Dates are shown as year-month-day, for example 2024-03-05.
		builder.AddComponentParameter(23, "Format", "yyyy-MM-dd");
		builder.AddComponentParameter(24, "Sortable", true);
		builder.CloseComponent();

		Expression<Func<BatchSummaryItem, DateTime?>> expirationDate = x => x.ExpirationDate;
		builder.OpenComponent<PropertyColumn<BatchSummaryItem, DateTime?>>(30);
		builder.AddComponentParameter(31, "Property", expirationDate);
		builder.AddComponentParameter(32, "Title", "Fecha Vencimiento");
		builder.AddComponentParameter(33, "Format", "yyyy-MM-dd");
		builder.AddComponentParameter(34, "Sortable", true);
		builder.CloseComponent();

		Expression<Func<BatchSummaryItem, decimal>> quantity = x => x.Quantity;
		builder.OpenComponent<PropertyColumn<BatchSummaryItem, decimal>>(40);
		builder.AddComponentParameter(41, "Property", quantity);
		builder.AddComponentParameter(42, "Title", "Cantidad");
		builder.AddComponentParameter(43, "Sortable", true);
		// Right-aligns the header to match the cells, which are right-aligned through Align.End.
		builder.AddComponentParameter(44, "HeaderStyle", "text-align: right; justify-content: right;");
		builder.AddComponentParameter(45, "CellTemplate", (RenderFragment<CellContext<BatchSummaryItem>>)(context => cell =>
		{
			cell.OpenComponent<MudText>(0);
			cell.AddComponentParameter(1, "Align", Align.End);
			// The quantity text comes from UnitHelper.FormatQuantity with null as its second
			// argument.
			cell.AddAttribute(2, "ChildContent", TextContent(UnitHelper.FormatQuantity(context.Item.Quantity, null)));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		// Template column with no Property expression. Tag and SortBy supply the status as its
		// sort identity and key, so it sorts by text ("Activo" before "Próximo a vencer" before
		// "Vencido"), not by urgency.
		builder.OpenComponent<TemplateColumn<BatchSummaryItem>>(50);
		builder.AddComponentParameter(51, "Sortable", true);
		builder.AddComponentParameter(52, "Tag", "x => x.Status");
		builder.AddComponentParameter(53, "SortBy", new Func<BatchSummaryItem, object>(x => x.Status));
		builder.AddComponentParameter(54, "Title", "Estado");
		builder.AddComponentParameter(55, "CellTemplate", (RenderFragment<CellContext<BatchSummaryItem>>)(context => cell =>
		{
			cell.OpenComponent<MudChip<string>>(0);
			cell.AddComponentParameter(1, "Size", Size.Small);
			cell.AddComponentParameter(2, "Color", GetStatusColor(context.Item.Status));
			cell.AddComponentParameter(3, "Class", "syrilix-chip-text");
			cell.AddAttribute(4, "ChildContent", TextContent(context.Item.Status));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<BatchSummaryItem>>(60);
		builder.AddComponentParameter(61, "Title", "Acciones");
		builder.AddComponentParameter(62, "Sortable", false);
		builder.AddComponentParameter(63, "CellStyle", "text-align: center");
		builder.AddComponentParameter(64, "CellTemplate", (RenderFragment<CellContext<BatchSummaryItem>>)(context => cell =>
		{
			cell.OpenComponent<MudStack>(0);
			cell.AddComponentParameter(1, "Row", true);
			cell.AddComponentParameter(2, "Spacing", 0);
			cell.AddComponentParameter(3, "Justify", Justify.Center);
			cell.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
			{
				// Each region gets its own sequence scope. RenderActionButton always emits
				// sequences 0 to 4, so without regions the two buttons would repeat the same
				// numbers in one frame.
				stack.OpenRegion(0);
				// The lambda captures this row's BatchId, so each row's button acts on its own
				// batch.
				RenderActionButton(stack, PermissionAction.Edit, "Editar", Icons.Material.Filled.Edit, Color.Primary, () => OpenEditDialog(context.Item.BatchId));
				stack.CloseRegion();

				stack.OpenRegion(1);
				RenderActionButton(stack, PermissionAction.Delete, "Eliminar", Icons.Material.Filled.Delete, Color.Error, () => OpenDeleteDialog(context.Item.BatchId));
				stack.CloseRegion();
			}));
			cell.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Wraps one icon button in a guard for the given access action, with ShowMessage false and a
	/// tooltip around the button. The edit and delete actions both go through this helper.
	/// </summary>
	private void RenderActionButton(RenderTreeBuilder builder, PermissionAction access, string tooltip, string icon, Color color, Func<Task> onClick)
	{
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", BatchPermission);
		builder.AddComponentParameter(2, "Access", access);
		builder.AddComponentParameter(3, "ShowMessage", false);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(guardBuilder =>
		{
			guardBuilder.OpenComponent<MudTooltip>(0);
			guardBuilder.AddComponentParameter(1, "Text", tooltip);
			guardBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltipBuilder =>
			{
				tooltipBuilder.OpenComponent<MudIconButton>(0);
				tooltipBuilder.AddComponentParameter(1, "Icon", icon);
				tooltipBuilder.AddComponentParameter(2, "Color", color);
				tooltipBuilder.AddComponentParameter(3, "Size", Size.Small);
				// Wraps the Func<Task> in an EventCallback tied to this component, so the page
				// re-renders after the dialog work completes.
				tooltipBuilder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
				tooltipBuilder.CloseComponent();
			}));
			guardBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Turns a string into a fragment for ChildContent parameters. A null text adds no visible
	/// content.
	/// </summary>
	private static RenderFragment TextContent(string? text) => builder => builder.AddContent(0, text);
}
