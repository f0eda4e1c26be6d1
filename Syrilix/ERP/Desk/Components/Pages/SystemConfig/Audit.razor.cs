/*
 * Renders a permission-gated audit log page: a MudBlazor data grid whose rows come from a
 * server-side search of audit entries, with the filter controls placed in the grid's toolbar. The
 * filter values live in private fields, and each control's change handler stores its new value and
 * then asks the grid to reload. The grid's ServerData callback builds a search request from those
 * fields plus the grid's paging and sort state. Returned timestamps are shifted to local time
 * before display, and a failed search shows an error snackbar and leaves the grid empty. A Ctrl+F
 * hotkey registered after the first render focuses the search box and is unregistered on disposal.
 */
using System.Linq.Expressions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Pages.SystemConfig.AuditTrail;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Audit;
using Syrilix.Shared.Models;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig
{
	[Route("/audit")]
    public class Audit : ComponentBase, IAsyncDisposable
	{
		/// <summary>
		/// Added as a valueless attribute to every plain HTML element built here, including inside
		/// the header markup string; it is never passed to the Mud components.
		/// </summary>
		private const string CssScope = "b-sskc2moxie";

		/// <summary>
		/// Set by the reference capture in BuildPage once the grid renders. The filter handlers
		/// dereference it with '!' because their controls live inside the grid's toolbar.
		/// </summary>
		private MudDataGrid<AuditItem>? _dataGrid = null!;
		/// <summary>
		/// Captured from the rendered search field so the Ctrl+F hotkey callback can focus it.
		/// </summary>
		private MudTextField<string>? _searchField;
		private string? _searchText;
		/// <summary>
		/// Defaults to the local date one month back through today. AddMonths clamps to the last
		/// valid day, so on the 31st after a 30-day month the start is the 30th.
		/// OnClearFiltersAsync rebuilds this same range.
		/// </summary>
		private DateRange _dateRange = new(DateTime.Today.AddMonths(-1), DateTime.Today);
		private string? _entityType;
		private string? _action;
		private Guid? _userId;

		// Lista de acciones comunes
		private readonly List<string> _availableActions =
		[
			"ADDED", "MODIFIED", "DELETED", "LOGIN", "LOGOUT"
		];

		[Inject]
		private IAuditService AuditService { get; set; } = null!;

		[Inject]
		private IPermissionService PermissionService { get; set; } = null!;

		[Inject] private ISnackbar Snackbar { get; set; } = null!;
		[Inject] private IDialogService DialogService { get; set; } = null!;
		[Inject] protected IHotkeyService HotkeyService { get; set; } = null!;

		/// <summary>
		/// Blazor renders the component again once this awaited load completes.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			await PermissionService.LoadPermissionsAsync();
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			// Registering only on the first render keeps later re-renders from adding the same
			// Ctrl+F binding again.
			if (firstRender)
			{
				await HotkeyService.RegisterHotkeyAsync("f", "ctrl", () =>
				{
					// The focus task is started but not awaited. The null-conditional call skips
					// the focus if the search field has not been captured yet.
					_searchField?.FocusAsync();
					return Task.CompletedTask;
				});
			}
		}

		public async ValueTask DisposeAsync()
		{
			// Removes the same "f"/"ctrl" pair that OnAfterRenderAsync registered.
			await HotkeyService.UnregisterHotkeyAsync("f", "ctrl");
		}

		/// <summary>
		/// Each filter handler below follows the same order. It stores the value first, because
		/// ReloadServerData makes the grid call ServerReload, which reads these fields.
		/// </summary>
		private async Task OnSearchTextChanged(string? text)
		{
			_searchText = text;
			await _dataGrid!.ReloadServerData();
		}
		
		private async Task OnEntityTypeChanged(string? entityType)
		{
			_entityType = entityType;
			await _dataGrid!.ReloadServerData();
		}

		private async Task OnActionChanged(string? action)
		{
			_action = action;
			await _dataGrid!.ReloadServerData();
		}

		private async Task OnUserIdChanged(Guid? userId)
		{
			_userId = userId;
			await _dataGrid!.ReloadServerData();
		}

		/// <summary>
		/// The grid calls this for every page, sort or explicit reload. Filters come from the
		/// component fields, and paging and sorting come from the grid state. The date bounds are
		/// null when the range has no start or end.
		/// </summary>
		private async Task<GridData<AuditItem>> ServerReload(GridState<AuditItem> state, CancellationToken ct)
		{
			var request = new GetAuditTrailRequest
			{
				Search = _searchText,
				EntityType = _entityType,
				Action = _action,
				UserId = _userId,
				DateFrom = _dateRange.Start?.ToLocalUtcStart(),
				DateTo = _dateRange.End?.ToLocalUtcEndInclusive()
			};

			// Copies the grid's paging and sort state into the request, passing "CreatedAt desc"
			// as the default sort.
			request.MapState(state, defaultSort: "CreatedAt desc");
			var response = await AuditService.SearchAuditAsync(request);

			if (response.Status)
			{
				// Convertir fechas UTC a hora local para visualización
				if (response.Data?.Items != null)
				{
					foreach (var item in response.Data.Items)
					{
						// Changes the returned items in place. DateTime.ToLocalTime treats Utc and
						// Unspecified kinds as UTC, so 12:00 UTC at an offset of -05:00 becomes
						// 07:00. That local value is what the "Fecha" column formats.
						item.CreatedAt = item.CreatedAt.ToLocalTime();
					}
				}
				return response.ToGridData();
			}

			// On failure the error message goes to a snackbar, and an empty GridData shows no rows
			// and a zero total.
			Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			return new GridData<AuditItem>();
		}

		/// <summary>
		/// Checks run in a fixed order and use case-insensitive substring matching, so the first
		/// keyword found wins. "MODIFIED" skips the CREATE/ADDED test and returns Info, and an
		/// unknown code such as "EXPORT" falls through to Default.
		/// </summary>
		private Color GetActionColor(string? action)
		{
			if (string.IsNullOrEmpty(action)) return Color.Default;

			if (action.Contains("CREATE", StringComparison.OrdinalIgnoreCase) ||
				action.Contains("ADDED", StringComparison.OrdinalIgnoreCase))
				return Color.Success;

			if (action.Contains("UPDATE", StringComparison.OrdinalIgnoreCase) ||
				action.Contains("MODIFIED", StringComparison.OrdinalIgnoreCase))
				return Color.Info;

			if (action.Contains("DELETE", StringComparison.OrdinalIgnoreCase) ||
				action.Contains("DELETED", StringComparison.OrdinalIgnoreCase))
				return Color.Error;

			if (action.Contains("LOGIN", StringComparison.OrdinalIgnoreCase))
				return Color.Success;

			if (action.Contains("LOGOUT", StringComparison.OrdinalIgnoreCase))
				return Color.Warning;

			return Color.Default;
		}

		/// <summary>
		/// Uses the same keyword order as GetActionColor, so a chip's color and label always agree.
		/// A null or empty code gives "DESCONOCIDO", and an unmatched code is shown unchanged.
		/// </summary>
		private string GetActionLabel(string? action)
		{
			if (string.IsNullOrEmpty(action)) return "DESCONOCIDO";

			if (action.Contains("CREATE", StringComparison.OrdinalIgnoreCase) ||
				action.Contains("ADDED", StringComparison.OrdinalIgnoreCase))
				return "CREAR";

			if (action.Contains("UPDATE", StringComparison.OrdinalIgnoreCase) ||
				action.Contains("MODIFIED", StringComparison.OrdinalIgnoreCase))
				return "ACTUALIZAR";

			if (action.Contains("DELETE", StringComparison.OrdinalIgnoreCase) ||
				action.Contains("DELETED", StringComparison.OrdinalIgnoreCase))
				return "ELIMINAR";

			if (action.Contains("LOGIN", StringComparison.OrdinalIgnoreCase))
				return "LOGIN";

			if (action.Contains("LOGOUT", StringComparison.OrdinalIgnoreCase))
				return "LOGOUT";

			return action;
		}

		/// <summary>
		/// Opens AuditDialog with the clicked row's item as its AuditItem parameter. The dialog's
		/// result is not read.
		/// </summary>
		private async Task ShowAuditDetail(AuditItem entry)
		{
			var parameters = new DialogParameters<AuditDialog>
			{
				{ x => x.AuditItem, entry }
			};

			var options = new DialogOptions
			{
				MaxWidth = MaxWidth.ExtraExtraLarge,
				FullWidth = true,
				CloseButton = true
			};

			await DialogService.ShowAsync<AuditDialog>("Detalle de Auditoría", parameters, options);
		}

		/// <summary>
		/// Resets every filter field and restores the default date range before a single reload, so
		/// the request is built from the cleared state.
		/// </summary>
		private async Task OnClearFiltersAsync()
		{
			_searchText = null;
			_entityType = null;
			_action = null;
			_userId = null;
			_dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);
			await _dataGrid!.ReloadServerData();
		}

		private async Task OnDateRangeChangedAsync()
		{
			// Unlike the other handlers, this one checks for null in case the picker reports a
			// change before the grid reference exists.
			if (_dataGrid != null)
				await _dataGrid.ReloadServerData();
		}

		/// <summary>
		/// The whole page is passed as ChildContent to PermissionGuard, with "SYS_AUDITLOG" as its
		/// Permission.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PermissionGuard>(0);
			builder.AddComponentParameter(1, "Permission", "SYS_AUDITLOG");
			builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildPage);
			builder.CloseComponent();
		}

		private void BuildPage(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "inventory-container");
			builder.AddAttribute(2, CssScope);

			// Each helper starts its own sequence numbers at 0. Wrapping a helper in a region
			// keeps those numbers apart from the caller's, so Blazor's diffing stays consistent.
			builder.OpenRegion(3);
			BuildHeader(builder);
			builder.CloseRegion();

			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "app-grid-wrapper shadow-lg");
			builder.AddAttribute(6, CssScope);

			builder.OpenComponent<MudDataGrid<AuditItem>>(7);
			// Wiring ServerReload as ServerData makes the grid fetch each page from the server
			// instead of holding all rows in memory.
			builder.AddComponentParameter(8, "ServerData", new Func<GridState<AuditItem>, CancellationToken, Task<GridData<AuditItem>>>(ServerReload));
			builder.AddComponentParameter(9, "Filterable", false);
			builder.AddComponentParameter(10, "SortMode", SortMode.Multiple);
			builder.AddComponentParameter(11, "Class", "app-premium-grid flex-grow-1");
			builder.AddComponentParameter(12, "FixedHeader", true);
			builder.AddComponentParameter(13, "Height", "100%");
			builder.AddComponentParameter(14, "Hover", true);
			builder.AddComponentParameter(15, "Striped", true);
			builder.AddComponentParameter(16, "Dense", true);
			builder.AddComponentParameter(17, "Outlined", false);
			builder.AddComponentParameter(18, "Elevation", 0);
			builder.AddComponentParameter(19, "Breakpoint", Breakpoint.Sm);
			builder.AddAttribute(20, "ToolBarContent", (RenderFragment)BuildToolBar);
			builder.AddAttribute(21, "Columns", (RenderFragment)BuildColumns);
			builder.AddAttribute(22, "PagerContent", (RenderFragment)(pager =>
			{
				pager.OpenComponent<MudDataGridPager<AuditItem>>(0);
				pager.CloseComponent();
			}));
			// This capture is what gives the filter handlers and OnClearFiltersAsync a grid to
			// reload.
			builder.AddComponentReferenceCapture(23, value => _dataGrid = (MudDataGrid<AuditItem>)value);
			builder.CloseComponent();

			builder.CloseElement();
			builder.CloseElement();
		}

		private static void BuildHeader(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "inventory-header");
			builder.AddAttribute(2, CssScope);

			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "header-info");
			builder.AddAttribute(5, CssScope);

			builder.OpenElement(6, "h1");
			builder.AddAttribute(7, "class", "header-title d-flex align-center gap-2");
			builder.AddAttribute(8, CssScope);
			builder.OpenComponent<MudIcon>(9);
			builder.AddComponentParameter(10, "Icon", Icons.Material.Filled.History);
			builder.AddComponentParameter(11, "Size", Size.Large);
			builder.CloseComponent();
			builder.AddContent(12, "Auditoría del Sistema");
			builder.CloseElement();

			// The scope attribute is concatenated into the raw markup string because
			// AddMarkupContent does not take separate attributes.
			builder.AddMarkupContent(13, "<p class=\"header-subtitle\" " + CssScope + ">Gestión y administración de Auditoría del Sistema en el sistema.</p>");
			builder.CloseElement();

			builder.OpenElement(14, "div");
			builder.AddAttribute(15, "class", "header-actions");
			builder.AddAttribute(16, CssScope);
			builder.OpenComponent<ScreenHelpButton>(17);
			builder.AddComponentParameter(18, "Topic", "configuracion/auditoria");
			builder.AddComponentParameter(19, "Title", "Auditoría del Sistema");
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		private void BuildToolBar(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "w-100 py-3");
			builder.AddAttribute(2, CssScope);
			builder.OpenComponent<MudGrid>(3);
			builder.AddComponentParameter(4, "Spacing", 2);
			builder.AddComponentParameter(5, "Justify", Justify.FlexStart);
			builder.AddComponentParameter(6, "Class", "align-end mud-width-full");
			builder.AddAttribute(7, "ChildContent", (RenderFragment)BuildFilters);
			builder.CloseComponent();
			builder.CloseElement();
		}

		/// <summary>
		/// Each filter sits in its own region so that the 0–4 sequence numbers inside
		/// BuildFilterItem do not clash between calls. The date range gets md 4 and the others get
		/// md 2.
		/// </summary>
		private void BuildFilters(RenderTreeBuilder builder)
		{
			builder.OpenRegion(0);
			BuildFilterItem(builder, 2, BuildSearchField);
			builder.CloseRegion();

			builder.OpenRegion(1);
			BuildFilterItem(builder, 2, BuildEntityTypeField);
			builder.CloseRegion();

			builder.OpenRegion(2);
			BuildFilterItem(builder, 2, BuildActionSelect);
			builder.CloseRegion();

			builder.OpenRegion(3);
			BuildFilterItem(builder, 2, BuildUserIdField);
			builder.CloseRegion();

			builder.OpenRegion(4);
			BuildFilterItem(builder, 4, BuildDateRangePicker);
			builder.CloseRegion();
		}

		/// <summary>
		/// Items take the full row on extra-small screens and half a row on small ones. On medium
		/// screens they use the caller's width.
		/// </summary>
		private static void BuildFilterItem(RenderTreeBuilder builder, int md, RenderFragment content)
		{
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "sm", 6);
			builder.AddComponentParameter(3, "md", md);
			builder.AddAttribute(4, "ChildContent", content);
			builder.CloseComponent();
		}

		private void BuildSearchField(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTextField<string>>(0);
			builder.AddComponentParameter(1, "Value", _searchText);
			// The grid reloads after each value the text field reports.
			builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string?>(this, OnSearchTextChanged));
			builder.AddComponentParameter(3, "Label", "Buscar");
			builder.AddComponentParameter(4, "Variant", Variant.Outlined);
			builder.AddComponentParameter(5, "Adornment", Adornment.End);
			builder.AddComponentParameter(6, "AdornmentIcon", Icons.Material.Filled.Search);
			builder.AddComponentParameter(8, "Margin", Margin.Dense);
			builder.AddComponentParameter(9, "Clearable", true);
			builder.AddComponentParameter(10, "Class", "custom-input");
			builder.AddComponentReferenceCapture(11, value => _searchField = (MudTextField<string>)value);
			builder.CloseComponent();
		}

		private void BuildEntityTypeField(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTextField<string>>(0);
			builder.AddComponentParameter(1, "Value", _entityType);
			builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string?>(this, OnEntityTypeChanged));
			builder.AddComponentParameter(3, "Label", "Tipo de Entidad");
			builder.AddComponentParameter(4, "Variant", Variant.Outlined);
			builder.AddComponentParameter(6, "Margin", Margin.Dense);
			builder.AddComponentParameter(7, "Clearable", true);
			builder.AddComponentParameter(8, "Class", "custom-input");
			builder.CloseComponent();
		}

		private void BuildActionSelect(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudSelect<string>>(0);
			builder.AddComponentParameter(1, "Value", _action);
			builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string?>(this, OnActionChanged));
			builder.AddComponentParameter(3, "Label", "Acción");
			builder.AddComponentParameter(4, "Variant", Variant.Outlined);
			builder.AddComponentParameter(5, "Dense", true);
			builder.AddComponentParameter(6, "Margin", Margin.Dense);
			builder.AddComponentParameter(7, "Clearable", true);
			builder.AddComponentParameter(8, "Class", "custom-input");
			builder.AddAttribute(9, "ChildContent", (RenderFragment)(items =>
			{
				// A C# foreach creates a new loop variable on each pass, so each label lambda
				// keeps its own action value.
				foreach (var action in _availableActions)
				{
					items.OpenComponent<MudSelectItem<string>>(0);
					items.AddComponentParameter(1, "Value", action);
					items.AddAttribute(2, "ChildContent", (RenderFragment)(label => label.AddContent(0, GetActionLabel(action))));
					items.CloseComponent();
				}
			}));
			builder.CloseComponent();
		}

		private void BuildUserIdField(RenderTreeBuilder builder)
		{
			// The field is typed Guid?, so typed text reaches OnUserIdChanged as a Guid or as
			// null, never as a raw string.
			builder.OpenComponent<MudTextField<Guid?>>(0);
			builder.AddComponentParameter(1, "Value", _userId);
			builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, OnUserIdChanged));
			builder.AddComponentParameter(3, "Label", "Usuario ID");
			builder.AddComponentParameter(4, "Variant", Variant.Outlined);
			builder.AddComponentParameter(6, "Margin", Margin.Dense);
			builder.AddComponentParameter(7, "Clearable", true);
			builder.AddComponentParameter(8, "Class", "custom-input");
			builder.CloseComponent();
		}

		private void BuildDateRangePicker(RenderTreeBuilder builder)
		{
			builder.OpenComponent<SyrilixDateRangePicker>(0);
			builder.AddComponentParameter(1, "Label", "Rango de Fechas");
			builder.AddComponentParameter(2, "DateRange", _dateRange);
			// Stores the new range before reloading, because ServerReload reads _dateRange for
			// DateFrom and DateTo.
			builder.AddComponentParameter(3, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, value =>
			{
				_dateRange = value;
				return OnDateRangeChangedAsync();
			}));
			builder.CloseComponent();
		}

		private void BuildColumns(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PropertyColumn<AuditItem, DateTime>>(0);
			// Shows CreatedAt after ServerReload has already converted it to local time.
			builder.AddComponentParameter(1, "Property", (Expression<Func<AuditItem, DateTime>>)(x => x.CreatedAt));
			builder.AddComponentParameter(2, "Title", "Fecha");
			builder.AddComponentParameter(3, "Format", "dd/MM/yyyy HH:mm:ss");
			builder.AddComponentParameter(4, "Sortable", (bool?)true);
			builder.AddComponentParameter(5, "Filterable", (bool?)false);
			builder.CloseComponent();

			builder.OpenComponent<PropertyColumn<AuditItem, string>>(6);
			builder.AddComponentParameter(7, "Property", (Expression<Func<AuditItem, string>>)(x => x.Login));
			builder.AddComponentParameter(8, "Title", "Usuario");
			builder.AddComponentParameter(9, "Sortable", (bool?)true);
			builder.AddComponentParameter(10, "Filterable", (bool?)false);
			builder.CloseComponent();

			// This column and the "Acción" column have no Property. They render through cell
			// templates instead.
			builder.OpenComponent<TemplateColumn<AuditItem>>(11);
			builder.AddComponentParameter(12, "Title", "Entidad");
			builder.AddComponentParameter(13, "Sortable", (bool?)true);
			builder.AddAttribute(14, "CellTemplate", (RenderFragment<CellContext<AuditItem>>)BuildEntityCell);
			builder.CloseComponent();

			builder.OpenComponent<TemplateColumn<AuditItem>>(15);
			builder.AddComponentParameter(16, "Title", "Acción");
			builder.AddComponentParameter(17, "Sortable", (bool?)true);
			builder.AddAttribute(18, "CellTemplate", (RenderFragment<CellContext<AuditItem>>)BuildActionCell);
			builder.CloseComponent();

			builder.OpenComponent<PropertyColumn<AuditItem, string>>(19);
			builder.AddComponentParameter(20, "Property", (Expression<Func<AuditItem, string>>)(x => x.ClientIp));
			builder.AddComponentParameter(21, "Title", "IP");
			builder.AddComponentParameter(22, "Sortable", (bool?)true);
			builder.AddComponentParameter(23, "Filterable", (bool?)false);
			builder.CloseComponent();

			builder.OpenComponent<TemplateColumn<AuditItem>>(24);
			builder.AddComponentParameter(25, "Title", "Acciones");
			builder.AddComponentParameter(26, "Sortable", (bool?)false);
			builder.AddComponentParameter(27, "Filterable", (bool?)false);
			builder.AddComponentParameter(28, "CellStyle", "text-align: right");
			builder.AddAttribute(29, "CellTemplate", (RenderFragment<CellContext<AuditItem>>)BuildDetailCell);
			builder.CloseComponent();
		}

		/// <summary>
		/// Joins the entity type with "#" and the id. Type "Product" with id "42" gives "Product
		/// #42", and a blank or whitespace id leaves just the type and a trailing space.
		/// </summary>
		private RenderFragment BuildEntityCell(CellContext<AuditItem> context) => builder =>
		{
			builder.OpenComponent<MudChip<string>>(0);
			builder.AddComponentParameter(1, "Size", (Size?)Size.Small);
			builder.AddComponentParameter(2, "Color", (Color?)Color.Info);
			builder.AddComponentParameter(3, "Class", "syrilix-chip-text");
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
			{
				content.AddContent(0, context.Item.EntityType);
				content.AddContent(1, " ");
				content.AddContent(2, !string.IsNullOrWhiteSpace(context.Item.EntityId) ? "#" + context.Item.EntityId : "");
			}));
			builder.CloseComponent();
		};

		/// <summary>
		/// The chip's color and text both come from the row's raw Action code, through
		/// GetActionColor and GetActionLabel.
		/// </summary>
		private RenderFragment BuildActionCell(CellContext<AuditItem> context) => builder =>
		{
			builder.OpenComponent<MudChip<string>>(0);
			builder.AddComponentParameter(1, "Size", (Size?)Size.Small);
			builder.AddComponentParameter(2, "Color", (Color?)GetActionColor(context.Item.Action));
			builder.AddComponentParameter(3, "Class", "syrilix-chip-text");
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, GetActionLabel(context.Item.Action))));
			builder.CloseComponent();
		};

		private RenderFragment BuildDetailCell(CellContext<AuditItem> context) => builder =>
		{
			builder.OpenComponent<MudTooltip>(0);
			builder.AddComponentParameter(1, "Text", "Ver Detalle");
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudIconButton>(0);
				content.AddComponentParameter(1, "Icon", Icons.Material.Filled.Visibility);
				content.AddComponentParameter(2, "Color", Color.Info);
				content.AddComponentParameter(3, "Size", Size.Small);
				// The lambda captures this cell's context, so each button opens the detail dialog
				// for its own row.
				content.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowAuditDetail(context.Item)));
				content.CloseComponent();
			}));
			builder.CloseComponent();
		};
	}
}
