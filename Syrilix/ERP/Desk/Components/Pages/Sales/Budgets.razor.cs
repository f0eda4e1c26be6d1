/*
 * Renders a paged, sortable grid of sales documents of DocType 2, filtered by document number,
 * client name and date range, and the whole page is wrapped in a permission guard. The filter text
 * and date range live in fields. Any filter change goes through OnFilterChanged, which asks the
 * captured grid to reload. The grid then calls LoadServerData, which builds a SearchSalesReport
 * from those fields plus the grid's paging and sort state and queries ISaleService. The New button
 * and each row's view button only navigate to other routes; this page never changes data.
 */
using System.Linq.Expressions;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// The markup is built by hand in BuildRenderTree rather than from a .razor template, so the
/// sequence numbers passed to the builder calls are what Blazor uses to match frames between
/// renders.
/// </summary>
[Route("/budgets")]
public class Budgets : ComponentBase
{
	/// <summary>
	/// One permission key gates three things: the whole page, the New button (Create access) and
	/// each row's view button (Read access). Changing it changes all three checks.
	/// </summary>
	private const string QuotationPermission = "ERP_SALES_QUOTATION";

	/// <summary>
	/// Assigned by the reference capture in BuildGrid during rendering, so it is null until the
	/// grid has rendered once. OnFilterChanged checks for that before reloading.
	/// </summary>
	private MudDataGrid<SaleSummaryDto> _grid = default!;
	/// <summary>
	/// Called by MudDataGrid whenever it needs a page of rows: on first render, on paging or
	/// sorting, and on ReloadServerData. It reads the current filter fields at call time, so
	/// handlers must set the fields before triggering a reload.
	/// </summary>
	private async Task<GridData<SaleSummaryDto>> LoadServerData(GridState<SaleSummaryDto> state, CancellationToken ct)
	{
		// A range with either end missing sends no request and shows an empty grid with zero
		// total. This is the result while only a start date has been picked, for example.
		if (!_dateRange.Start.HasValue || !_dateRange.End.HasValue)
		{
			return new GridData<SaleSummaryDto> { TotalItems = 0, Items = Array.Empty<SaleSummaryDto>() };
		}
		try
		{
			// The number and client filters are sent exactly as typed. When empty they are empty
			// strings, not null. Each date goes through its extension conversion before being
			// sent: the start with ToLocalUtcStart, the end with ToLocalUtcEndInclusive.
			var request = new SearchSalesReport
			{
				DocType = 2,
				DocNumber = _searchString,
				ClientName = _clientNameFilter,
				DateFrom = _dateRange.Start.Value.ToLocalUtcStart(),
				DateTo = _dateRange.End.Value.ToLocalUtcEndInclusive()
			};
			// Copies the grid's paging and sort state onto the request, together with the sort
			// text "InvoiceDt desc".
			request.MapState(state, "InvoiceDt desc");

			var response = await SaleService.SearchSalesAsync(request);
			// The pattern matches only when Status is true and Data is non-null. A successful
			// response that carries no data also falls through to the error snackbar.
			if (response is { Status: true, Data: not null })
			{
				return response.ToGridData();
			}
			
			// Uses the server's error message when Error and its ErrorMessage are both present,
			// and the fixed Spanish text otherwise. The empty GridData lets the grid render
			// without rows instead of failing.
			Snackbar.Add(response.Error?.ErrorMessage ?? "Error al cargar presupuestos", Severity.Error);
			return new GridData<SaleSummaryDto>();
		}
		catch (Exception ex)
		{
			// Any exception from building the request or calling the service is caught here, so
			// the grid gets an empty result rather than a faulted task. The exception message is
			// passed as the snackbar's third argument.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			return new GridData<SaleSummaryDto>();
		}
	}

	private string _searchString = "";
	private string _clientNameFilter = "";
	/// <summary>
	/// Defaults to one month back through today, using DateTime.Today when the component is
	/// constructed. Opened on 15 March, the range is 15 February to 15 March. OnClearFiltersAsync
	/// rebuilds the same shape from the date at the moment of the click.
	/// </summary>
	private DateRange _dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);

	/// <summary>
	/// Bound to the number text field's ValueChanged. Storing the text first matters because the
	/// reload reads _searchString.
	/// </summary>
	private async Task OnSearchChanged(string text)
	{
		_searchString = text;
		await OnFilterChanged();
	}

	private async Task OnClientNameChanged(string text)
	{
		_clientNameFilter = text;
		await OnFilterChanged();
	}

	/// <summary>
	/// Shared reload path for every filter handler. Before the grid reference is captured, a filter
	/// change only updates the field.
	/// </summary>
	private async Task OnFilterChanged()
	{
		if (_grid is not null)
		{
			await _grid.ReloadServerData();
		}
	}

	/// <summary>
	/// Resets all three filters to their defaults and then reloads once, so the grid shows the
	/// default month with no text filters.
	/// </summary>
	private async Task OnClearFiltersAsync()
	{
		_searchString = string.Empty;
		_clientNameFilter = string.Empty;
		_dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);
		await OnFilterChanged();
	}

	[Inject] private NavigationManager NavigationManager { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IDialogService DialogService { get; set; } = default!;
	[Inject] private ISaleService SaleService { get; set; } = default!;

	private void CreateBudget()
	{
		NavigationManager.NavigateTo("/budgets/new");
	}

	/// <summary>
	/// The id is interpolated straight into the route. The row button calls this with the row's
	/// InvoiceId.
	/// </summary>
	private void EditBudget(Guid id)
	{
		NavigationManager.NavigateTo($"/budgets/edit/{id}");
	}

	/// <summary>
	/// BuildPage is handed to PermissionGuard as ChildContent with only the Permission parameter
	/// set, so the guard decides whether the page body renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", QuotationPermission);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildPage);
		builder.CloseComponent();
	}

	/// <summary>
	/// Lays out the header (title plus actions) above the grid wrapper. The CSS class names come
	/// from the shared stylesheet.
	/// </summary>
	private void BuildPage(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "inventory-container");

		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "class", "inventory-header");
		BuildHeaderInfo(builder);
		BuildHeaderActions(builder);
		builder.CloseElement();

		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "app-grid-wrapper shadow-lg");
		BuildGrid(builder);
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildHeaderInfo(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "header-info");

		builder.OpenElement(2, "h1");
		builder.AddAttribute(3, "class", "header-title d-flex align-center gap-2");
		builder.OpenComponent<MudIcon>(4);
		builder.AddComponentParameter(5, "Icon", Icons.Material.Filled.Description);
		builder.AddComponentParameter(6, "Size", Size.Large);
		builder.CloseComponent();
		builder.AddContent(7, "Presupuestos de Venta");
		builder.CloseElement();

		builder.AddMarkupContent(8, "<p class=\"header-subtitle\">Gestión y administración de cotizaciones y presupuestos a clientes</p>");
		builder.CloseElement();
	}

	/// <summary>
	/// The New button sits inside its own guard that asks for Create access and hides its message.
	/// Users without that access see only the help button.
	/// </summary>
	private void BuildHeaderActions(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "header-actions");

		builder.OpenComponent<PermissionGuard>(2);
		builder.AddComponentParameter(3, "Permission", QuotationPermission);
		builder.AddComponentParameter(4, "Access", PermissionAction.Create);
		builder.AddComponentParameter(5, "ShowMessage", false);
		builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(guard =>
		{
			guard.OpenComponent<MudButton>(0);
			guard.AddComponentParameter(1, "Variant", Variant.Filled);
			guard.AddComponentParameter(2, "Color", Color.Primary);
			guard.AddComponentParameter(3, "StartIcon", Icons.Material.Filled.Add);
			guard.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateBudget));
			guard.AddComponentParameter(5, "Size", Size.Small);
			guard.AddComponentParameter(6, "Class", "btn-new-vehicle");
			guard.AddComponentParameter(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Nuevo Presupuesto")));
			guard.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<ScreenHelpButton>(7);
		builder.AddComponentParameter(8, "Topic", "ventas/presupuestos");
		builder.AddComponentParameter(9, "Title", "Presupuestos de Venta");
		builder.CloseComponent();

		builder.CloseElement();
	}

	private void BuildGrid(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDataGrid<SaleSummaryDto>>(0);
		// Passing LoadServerData as ServerData puts the grid in server mode: the grid drives every
		// load and supplies the GridState that MapState reads.
		builder.AddComponentParameter(1, "ServerData", new Func<GridState<SaleSummaryDto>, CancellationToken, Task<GridData<SaleSummaryDto>>>(LoadServerData));
		builder.AddComponentParameter(2, "Filterable", false);
		builder.AddComponentParameter(3, "SortMode", SortMode.Multiple);
		builder.AddComponentParameter(4, "Class", "app-premium-grid flex-grow-1");
		builder.AddComponentParameter(5, "FixedHeader", true);
		builder.AddComponentParameter(6, "Height", "100%");
		builder.AddComponentParameter(7, "Hover", true);
		builder.AddComponentParameter(8, "Dense", true);
		builder.AddComponentParameter(9, "Outlined", false);
		builder.AddComponentParameter(10, "Elevation", 0);
		builder.AddComponentParameter(11, "Striped", true);
		builder.AddComponentParameter(12, "ToolBarContent", (RenderFragment)BuildToolbar);
		builder.AddComponentParameter(13, "Columns", (RenderFragment)BuildColumns);
		builder.AddComponentParameter(14, "PagerContent", (RenderFragment)(pager =>
		{
			pager.OpenComponent<MudDataGridPager<SaleSummaryDto>>(0);
			pager.CloseComponent();
		}));
		// Captures the rendered grid into _grid so the filter handlers and the Buscar button can
		// call ReloadServerData on it.
		builder.AddComponentReferenceCapture(15, reference => _grid = (MudDataGrid<SaleSummaryDto>)reference);
		builder.CloseComponent();
	}

	private void BuildToolbar(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddComponentParameter(1, "Spacing", 2);
		builder.AddComponentParameter(2, "Class", "mud-width-full");
		builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(items =>
		{
			items.OpenComponent<MudItem>(0);
			items.AddComponentParameter(1, "xs", 12);
			items.AddComponentParameter(2, "sm", 6);
			items.AddComponentParameter(3, "md", 3);
			items.AddComponentParameter(4, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudTextField<string>>(0);
				item.AddComponentParameter(1, "Value", _searchString);
				// Each committed change to the number field goes through OnSearchChanged and
				// reloads the grid.
				item.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnSearchChanged));
				item.AddComponentParameter(3, "Label", "Buscar por Número");
				item.AddComponentParameter(4, "Variant", Variant.Outlined);
				item.AddComponentParameter(5, "Adornment", Adornment.End);
				item.AddComponentParameter(6, "AdornmentIcon", Icons.Material.Filled.Search);
				item.AddComponentParameter(7, "Margin", Margin.Dense);
				item.AddComponentParameter(8, "Clearable", true);
				// Clicking the search icon resubmits the current text, which amounts to a plain
				// reload with the existing filters.
				item.AddComponentParameter(9, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSearchChanged(_searchString)));
				item.CloseComponent();
			}));
			items.CloseComponent();

			items.OpenComponent<MudItem>(10);
			items.AddComponentParameter(11, "xs", 12);
			items.AddComponentParameter(12, "sm", 6);
			items.AddComponentParameter(13, "md", 3);
			items.AddComponentParameter(14, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudTextField<string>>(0);
				item.AddComponentParameter(1, "Value", _clientNameFilter);
				item.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnClientNameChanged));
				item.AddComponentParameter(3, "Label", "Buscar por Cliente");
				item.AddComponentParameter(4, "Variant", Variant.Outlined);
				item.AddComponentParameter(5, "Margin", Margin.Dense);
				item.AddComponentParameter(6, "Clearable", true);
				item.CloseComponent();
			}));
			items.CloseComponent();

			items.OpenComponent<MudItem>(20);
			items.AddComponentParameter(21, "xs", 12);
			items.AddComponentParameter(22, "sm", 6);
			items.AddComponentParameter(23, "md", 4);
			items.AddComponentParameter(24, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<SyrilixDateRangePicker>(0);
				item.AddComponentParameter(1, "Label", "Rango de Fechas");
				item.AddComponentParameter(2, "DateRange", _dateRange);
				// The new range is stored before the reload, because LoadServerData reads
				// _dateRange. If either end is missing, the reload yields an empty grid.
				item.AddComponentParameter(3, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, async (DateRange value) =>
				{
					_dateRange = value;
					await OnFilterChanged();
				}));
				item.CloseComponent();
			}));
			items.CloseComponent();

			items.OpenComponent<MudItem>(30);
			items.AddComponentParameter(31, "xs", 12);
			items.AddComponentParameter(32, "sm", 6);
			items.AddComponentParameter(33, "md", 2);
			items.AddComponentParameter(34, "Class", "d-flex justify-end gap-2 align-center");
			items.AddComponentParameter(35, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudButton>(0);
				item.AddComponentParameter(1, "Variant", Variant.Text);
				item.AddComponentParameter(2, "Color", Color.Default);
				item.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
				item.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Limpiar Filtros")));
				item.CloseComponent();

				item.OpenComponent<MudButton>(5);
				item.AddComponentParameter(6, "Variant", Variant.Filled);
				item.AddComponentParameter(7, "Color", Color.Primary);
				item.AddComponentParameter(8, "StartIcon", Icons.Material.Filled.Search);
				// Reloads directly through the grid reference with whatever filters are already
				// stored.
				item.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _grid.ReloadServerData()));
				item.AddComponentParameter(10, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Buscar")));
				item.CloseComponent();
			}));
			items.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void BuildColumns(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PropertyColumn<SaleSummaryDto, string>>(0);
		// The lambda expressions tell the grid which property each column shows and sorts by. The
		// property name reaches the server through the sort state.
		builder.AddComponentParameter(1, "Property", (Expression<Func<SaleSummaryDto, string>>)(x => x.InvoiceInfo));
		builder.AddComponentParameter(2, "Title", "Número");
		builder.AddComponentParameter(3, "Sortable", (bool?)true);
		builder.AddComponentParameter(4, "Filterable", (bool?)false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<SaleSummaryDto, DateTime>>(10);
		// Displays the date and time as day/month/year with 24-hour time, using the value exactly
		// as the server returned it.
		builder.AddComponentParameter(11, "Property", (Expression<Func<SaleSummaryDto, DateTime>>)(x => x.InvoiceDt));
		builder.AddComponentParameter(12, "Title", "Fecha");
		builder.AddComponentParameter(13, "Format", "dd/MM/yyyy HH:mm");
		builder.AddComponentParameter(14, "Sortable", (bool?)true);
		builder.AddComponentParameter(15, "Filterable", (bool?)false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<SaleSummaryDto, string>>(20);
		builder.AddComponentParameter(21, "Property", (Expression<Func<SaleSummaryDto, string>>)(x => x.ClientName));
		builder.AddComponentParameter(22, "Title", "Cliente");
		builder.AddComponentParameter(23, "Sortable", (bool?)true);
		builder.AddComponentParameter(24, "Filterable", (bool?)false);
		// A null ClientName is displayed as "Consumidor Final". Sorting still uses the raw
		// ClientName property, so those rows sort as null.
		builder.AddComponentParameter(25, "CellTemplate", (RenderFragment<CellContext<SaleSummaryDto>>)(context => cell =>
			cell.AddContent(0, context.Item.ClientName ?? "Consumidor Final")));
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<SaleSummaryDto, decimal>>(30);
		builder.AddComponentParameter(31, "Property", (Expression<Func<SaleSummaryDto, decimal>>)(x => x.Total));
		builder.AddComponentParameter(32, "Title", "Total");
		// "C2" formats the total as currency with two decimals in the current culture, for example
		// 1234.5 as the culture's currency form of 1,234.50.
		builder.AddComponentParameter(33, "Format", "C2");
		builder.AddComponentParameter(34, "Sortable", (bool?)true);
		builder.AddComponentParameter(35, "Filterable", (bool?)false);
		builder.AddComponentParameter(36, "CellStyle", "font-weight: bold; text-align: right;");
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<SaleSummaryDto>>(40);
		builder.AddComponentParameter(41, "Title", "Acciones");
		builder.AddComponentParameter(42, "Sortable", (bool?)false);
		builder.AddComponentParameter(43, "Filterable", (bool?)false);
		builder.AddComponentParameter(44, "CellStyle", "text-align: right");
		// Each row's action cell is built by BuildActions with that row's item, and the column is
		// excluded from sorting.
		builder.AddComponentParameter(45, "CellTemplate", (RenderFragment<CellContext<SaleSummaryDto>>)(context => cell => BuildActions(cell, context.Item)));
		builder.CloseComponent();
	}

	/// <summary>
	/// Builds a right-aligned row of action buttons for one sale. Currently it holds only the view
	/// button, shown when the user has Read access on the permission key.
	/// </summary>
	private void BuildActions(RenderTreeBuilder builder, SaleSummaryDto sale)
	{
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Row", true);
		builder.AddComponentParameter(2, "Spacing", 0);
		builder.AddComponentParameter(3, "Justify", (Justify?)Justify.FlexEnd);
		builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
		{
			stack.OpenComponent<PermissionGuard>(0);
			stack.AddComponentParameter(1, "Permission", QuotationPermission);
			stack.AddComponentParameter(2, "Access", PermissionAction.Read);
			stack.AddComponentParameter(3, "ShowMessage", false);
			stack.AddComponentParameter(4, "ChildContent", (RenderFragment)(guard =>
			{
				guard.OpenComponent<MudTooltip>(0);
				guard.AddComponentParameter(1, "Text", "Ver Detalle / Facturar");
				guard.AddComponentParameter(2, "ChildContent", (RenderFragment)(tooltip =>
				{
					tooltip.OpenComponent<MudIconButton>(0);
					tooltip.AddComponentParameter(1, "Icon", Icons.Material.Filled.Visibility);
					tooltip.AddComponentParameter(2, "Color", Color.Primary);
					tooltip.AddComponentParameter(3, "Size", Size.Small);
					// The closure captures this row's sale, so the click navigates to the edit
					// route for that row's InvoiceId.
					tooltip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditBudget(sale.InvoiceId)));
					tooltip.CloseComponent();
				}));
				guard.CloseComponent();
			}));
			stack.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
