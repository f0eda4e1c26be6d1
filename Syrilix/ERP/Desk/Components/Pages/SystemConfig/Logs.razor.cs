/*
 * Renders the system log viewer in code, behind a PermissionGuard for the error-log permission.
 * Three filters in the grid toolbar (search text, level and date range) each store their value in
 * a field and then call ReloadServerData on the captured grid. That call makes the grid run
 * ServerReload again, which builds a GetLogsRequest from the stored filters and the grid state.
 * The dates are sent in UTC and then shown in local time. Each row can open a detail dialog.
 */
using System.Linq.Expressions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Log;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig
{
	/// <summary>
	/// Listado del registro central de logs del sistema, con filtros y el detalle de cada entrada.
	/// </summary>
	[Route("/logs")]
	public class Logs : ComponentBase
	{
		/// <summary>
		/// Set by the reference capture in BuildPage; null until the grid has rendered once.
		/// </summary>
		private MudDataGrid<LogItem>? _dataGrid;
		/// <summary>
		/// Null means no text filter is sent.
		/// </summary>
		private string? _searchText;
		/// <summary>
		/// Holds a key from _availableLevels, or null when the select is cleared.
		/// </summary>
		private string? _level;
		/// <summary>
		/// Defaults to one month back up to today, e.g. opened on 15 March it covers 15 February to
		/// 15 March, so the first load is already filtered by date.
		/// </summary>
		private DateRange _dateRange = new(DateTime.Today.AddMonths(-1), DateTime.Today);

		// Niveles de log con su etiqueta
		private readonly Dictionary<string, string> _availableLevels = new()
		{
			["Critical"] = "Crítico",
			["Error"] = "Error",
			["Warning"] = "Advertencia",
			["Information"] = "Información"
		};

		[Inject] private ILogService LogService { get; set; } = null!;
		[Inject] private IPermissionService PermissionService { get; set; } = null!;
		[Inject] private ISnackbar Snackbar { get; set; } = null!;
		[Inject] private IDialogService DialogService { get; set; } = null!;

		/// <summary>
		/// No try here, so a failure while loading permissions propagates out of initialization.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			await PermissionService.LoadPermissionsAsync();
		}

		/// <summary>
		/// The filter handlers only fire from controls inside the grid's toolbar, so _dataGrid has
		/// been captured by then and the null-forgiving operator holds.
		/// </summary>
		private async Task OnSearchTextChanged(string? text)
		{
			_searchText = text;
			await _dataGrid!.ReloadServerData();
		}

		private async Task OnLevelChanged(string? level)
		{
			_level = level;
			await _dataGrid!.ReloadServerData();
		}

		private async Task OnDateRangeChanged(DateRange value)
		{
			_dateRange = value;
			await _dataGrid!.ReloadServerData();
		}

		/// <summary>
		/// Called by the grid on first load, on paging and on every ReloadServerData from the
		/// filter handlers.
		/// </summary>
		private async Task<GridData<LogItem>> ServerReload(GridState<LogItem> state, CancellationToken ct)
		{
			// A missing start or end date leaves that bound null instead of converting it.
			var request = new GetLogsRequest
			{
				Search = _searchText,
				Level = _level,
				DateFrom = _dateRange.Start?.ToLocalUtcStart(),
				DateTo = _dateRange.End?.ToLocalUtcEndInclusive()
			};

			// Copies the grid's paging into the request, passing "CreatedAt desc" as the default
			// sort.
			request.MapState(state, defaultSort: "CreatedAt desc");
			var response = await LogService.SearchLogsAsync(request, ct);

			if (response.Status)
			{
				// Convertir fechas UTC a hora local para visualización
				foreach (var item in response.Data?.Items ?? [])
				{
					// DateTime.ToLocalTime treats a value whose Kind is Unspecified as UTC.
					item.CreatedAt = item.CreatedAt.ToLocalTime();
				}
				return response.ToGridData();
			}

			Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			// On failure the error is shown and an empty GridData keeps the grid from throwing.
			return new GridData<LogItem>();
		}

		private async Task ShowLogDetail(LogItem log)
		{
			var parameters = new DialogParameters<LogDetailsDialog>
			{
				{ x => x.Log, log }
			};

			var options = new DialogOptions
			{
				MaxWidth = MaxWidth.Large,
				FullWidth = true,
				CloseButton = true
			};

			// The dialog's result is not awaited; only the view is opened.
			await DialogService.ShowAsync<LogDetailsDialog>("Detalle del Log", parameters, options);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// BuildPage is given as the guard's ChildContent, so all of the page is placed under
			// the error-log permission.
			builder.OpenComponent<PermissionGuard>(0);
			builder.AddComponentParameter(1, "Permission", Permissions.System.ErrorLog);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildPage);
			builder.CloseComponent();
		}

		private void BuildPage(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "inventory-container");

			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "inventory-header");
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "header-info");
			builder.OpenElement(6, "h1");
			builder.AddAttribute(7, "class", "header-title d-flex align-center gap-2");
			builder.OpenComponent<MudIcon>(8);
			builder.AddComponentParameter(9, "Icon", Icons.Material.Filled.ReceiptLong);
			builder.AddComponentParameter(10, "Size", Size.Large);
			builder.CloseComponent();
			builder.AddContent(11, "Logs del Sistema");
			builder.CloseElement();
			builder.AddMarkupContent(12, "<p class=\"header-subtitle\">Consulta del registro central de eventos y errores del sistema.</p>");
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(13, "div");
			builder.AddAttribute(14, "class", "app-grid-wrapper shadow-lg");
			builder.OpenComponent<MudDataGrid<LogItem>>(15);
			// Server data mode: the grid passes its own state to ServerReload and shows whatever
			// GridData comes back.
			builder.AddComponentParameter(16, "ServerData", new Func<GridState<LogItem>, CancellationToken, Task<GridData<LogItem>>>(ServerReload));
			builder.AddComponentParameter(17, "Filterable", false);
			builder.AddComponentParameter(18, "Class", "app-premium-grid flex-grow-1");
			builder.AddComponentParameter(19, "FixedHeader", true);
			builder.AddComponentParameter(20, "Height", "100%");
			builder.AddComponentParameter(21, "Hover", true);
			builder.AddComponentParameter(22, "Striped", true);
			builder.AddComponentParameter(23, "Dense", true);
			builder.AddComponentParameter(24, "Outlined", false);
			builder.AddComponentParameter(25, "Elevation", 0);
			// The filters render in the grid's toolbar, which is why their handlers can rely on
			// _dataGrid.
			builder.AddAttribute(26, "ToolBarContent", (RenderFragment)BuildFilters);
			builder.AddAttribute(27, "Columns", (RenderFragment)BuildColumns);
			// The pager is the only pager content given, and it has no extra parameters.
			builder.AddAttribute(28, "PagerContent", (RenderFragment)(pager =>
			{
				pager.OpenComponent<MudDataGridPager<LogItem>>(0);
				pager.CloseComponent();
			}));
			// Stores the rendered grid instance so the filter handlers can call ReloadServerData
			// on it.
			builder.AddComponentReferenceCapture(29, value => _dataGrid = (MudDataGrid<LogItem>)value);
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		private void BuildFilters(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudGrid>(0);
			builder.AddComponentParameter(1, "Spacing", 2);
			builder.AddComponentParameter(2, "Class", "align-end mud-width-full py-3");
			// The three FilterItem widths are 4, 3 and 5, which add up to 12 so the filters share
			// one row at md and up; at xs each one is 12 wide and takes a full row.
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
			{
				grid.AddContent(0, FilterItem(4, search =>
				{
					search.OpenComponent<MudTextField<string>>(0);
					search.AddComponentParameter(1, "Value", _searchText);
					// Every change, clearing included, stores the text and reloads the grid.
					search.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string?>(this, OnSearchTextChanged));
					search.AddComponentParameter(3, "Label", "Buscar");
					search.AddComponentParameter(4, "Variant", Variant.Outlined);
					search.AddComponentParameter(5, "Adornment", Adornment.End);
					search.AddComponentParameter(6, "AdornmentIcon", Icons.Material.Filled.Search);
					search.AddComponentParameter(7, "Margin", Margin.Dense);
					search.AddComponentParameter(8, "Clearable", true);
					search.CloseComponent();
				}));
				grid.AddContent(1, FilterItem(3, level =>
				{
					level.OpenComponent<MudSelect<string>>(0);
					level.AddComponentParameter(1, "Value", _level);
					// Clearing the select passes null, which removes the level filter.
					level.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string?>(this, OnLevelChanged));
					level.AddComponentParameter(3, "Label", "Nivel");
					level.AddComponentParameter(4, "Variant", Variant.Outlined);
					level.AddComponentParameter(5, "Dense", true);
					level.AddComponentParameter(6, "Margin", Margin.Dense);
					level.AddComponentParameter(7, "Clearable", true);
					level.AddAttribute(8, "ChildContent", (RenderFragment)(items =>
					{
						foreach (var (value, label) in _availableLevels)
						{
							// The same sequence numbers are reused on each pass of the loop, as
							// Blazor expects for frames emitted in a loop.
							items.OpenComponent<MudSelectItem<string>>(0);
							// The dictionary key is the value sent to the server; the dictionary
							// value is only the label shown.
							items.AddComponentParameter(1, "Value", value);
							items.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
							items.CloseComponent();
						}
					}));
					level.CloseComponent();
				}));
				grid.AddContent(2, FilterItem(5, range =>
				{
					range.OpenComponent<SyrilixDateRangePicker>(0);
					range.AddComponentParameter(1, "Label", "Rango de Fechas");
					range.AddComponentParameter(2, "DateRange", _dateRange);
					// The picker hands back a new DateRange, which is stored and then triggers a
					// reload.
					range.AddComponentParameter(3, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, OnDateRangeChanged));
					range.CloseComponent();
				}));
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Wraps content in a MudItem that is 12 wide on xs and md wide from md up.
		/// </summary>
		private static RenderFragment FilterItem(int md, RenderFragment content) => builder =>
		{
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "md", md);
			builder.AddAttribute(3, "ChildContent", content);
			builder.CloseComponent();
		};

		private void BuildColumns(RenderTreeBuilder builder)
		{
			// Every column is marked unsortable, so the header cannot change the order; the
			// request's default sort is the one that applies.
			builder.OpenComponent<PropertyColumn<LogItem, DateTime>>(0);
			builder.AddComponentParameter(1, "Property", (Expression<Func<LogItem, DateTime>>)(x => x.CreatedAt));
			builder.AddComponentParameter(2, "Title", "Fecha");
			builder.AddComponentParameter(3, "Format", "dd/MM/yyyy HH:mm:ss");
			builder.AddComponentParameter(4, "Sortable", (bool?)false);
			builder.CloseComponent();

			builder.OpenComponent<TemplateColumn<LogItem>>(5);
			builder.AddComponentParameter(6, "Title", "Nivel");
			builder.AddComponentParameter(7, "Sortable", (bool?)false);
			builder.AddAttribute(8, "CellTemplate", (RenderFragment<CellContext<LogItem>>)(context => cell =>
			{
				cell.OpenComponent<MudChip<string>>(0);
				cell.AddComponentParameter(1, "Size", Size.Small);
				// The chip color comes from the same static helper used by LogDetailsDialog, so
				// the list and the detail view color each level alike.
				cell.AddComponentParameter(2, "Color", LogDetailsDialog.GetLevelColor(context.Item.Level));
				cell.AddAttribute(3, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, context.Item.Level)));
				cell.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<PropertyColumn<LogItem, string?>>(9);
			builder.AddComponentParameter(10, "Property", (Expression<Func<LogItem, string?>>)(x => x.Category));
			builder.AddComponentParameter(11, "Title", "Categoría");
			builder.AddComponentParameter(12, "Sortable", (bool?)false);
			builder.CloseComponent();

			builder.OpenComponent<TemplateColumn<LogItem>>(13);
			builder.AddComponentParameter(14, "Title", "Mensaje");
			builder.AddComponentParameter(15, "Sortable", (bool?)false);
			builder.AddAttribute(16, "CellTemplate", (RenderFragment<CellContext<LogItem>>)(context => cell =>
			{
				// The message goes through JsonViewer instead of a plain property column.
				cell.OpenComponent<JsonViewer>(0);
				cell.AddComponentParameter(1, "Text", context.Item.Message);
				cell.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenComponent<TemplateColumn<LogItem>>(17);
			builder.AddComponentParameter(18, "Title", "Acciones");
			builder.AddComponentParameter(19, "Sortable", (bool?)false);
			builder.AddComponentParameter(20, "CellStyle", "text-align: right");
			builder.AddAttribute(21, "CellTemplate", (RenderFragment<CellContext<LogItem>>)(context => cell =>
			{
				cell.OpenComponent<MudTooltip>(0);
				cell.AddComponentParameter(1, "Text", "Ver Detalle");
				cell.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
				{
					content.OpenComponent<MudIconButton>(0);
					content.AddComponentParameter(1, "Icon", Icons.Material.Filled.Visibility);
					content.AddComponentParameter(2, "Color", Color.Info);
					content.AddComponentParameter(3, "Size", Size.Small);
					// The captured context.Item makes each button open the detail for its own row.
					content.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowLogDetail(context.Item)));
					content.CloseComponent();
				}));
				cell.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
