/*
 * Builds, in C# rather than markup, a Blazor page at /manufacturing/routings that lists
 * manufacturing routings in a server-paged MudBlazor data grid and lets the user create, edit, and
 * delete or deactivate them. The whole page sits inside a PermissionGuard for Read on
 * ERP_PROD_ROUTING, and the create, edit and delete controls each sit in their own guard for the
 * matching action. The toolbar writes the search term and status filter into two fields and asks
 * the grid to reload. The grid then calls ServerReload, which builds a SearchRoutingRequest from
 * those fields and the grid's own state. Dialogs and deletes also finish by reloading the grid
 * through the reference captured during rendering.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Desk.Components.Pages.Manufacturing;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Manufacturing.Routing;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Manufacturing;
[Route("/manufacturing/routings")]
public class Routings : ComponentBase
{
	/// <summary>
	/// The framework sets these injected services before the component renders, so the null!
	/// initializers only silence nullability warnings.
	/// </summary>
	[Inject] private IRoutingService RoutingService { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	/// <summary>
	/// The reference capture in BuildPageContent assigns this after the grid renders. Every handler
	/// that calls ReloadServerData depends on it, and the user can only trigger those handlers from
	/// controls rendered in the same pass as the grid.
	/// </summary>
	private MudDataGrid<RoutingItem> _dataGrid = null!;
	/// <summary>
	/// ServerReload reads this on every load, and the search field binds back to it. Null means no
	/// search term.
	/// </summary>
	private string? _searchString = null;
	/// <summary>
	/// This field has three states that match the status select: null lists all routings, false
	/// lists active ones and true lists inactive ones. It starts at false, so the page first opens
	/// on active routings, but OnClearFiltersAsync resets it to null rather than false.
	/// </summary>
	private bool? _inactiveFilter = false;

	/// <summary>
	/// MudDataGrid calls this as its ServerData callback on first load, on paging or sorting
	/// changes, and whenever ReloadServerData is called. On success it returns the converted
	/// response. On a failed status, missing data or an exception, it shows a snackbar and falls
	/// through to an empty result, so the grid shows zero rows instead of keeping old ones.
	/// </summary>
	private async Task<GridData<RoutingItem>> ServerReload(GridState<RoutingItem> state, CancellationToken ct)
	{
		try
		{
			var request = new SearchRoutingRequest
			{
				Term = _searchString,
				Inactive = _inactiveFilter
			};
			// MapState receives the grid's state along with the sort string "Code asc", so the
			// grid's paging and sort choices travel in the same request as the two filters.
			request.MapState(state, "Code asc");

			var response = await RoutingService.SearchRoutingsAsync(request, ct);
			// Success needs both a true Status and non-null Data. A response with Status true but
			// Data null takes the error branch, and because its Error is usually absent it shows
			// the generic message.
			if (response is { Status: true, Data: not null })
			{
				return response.ToGridData();
			}
			else
			{
				// The null-conditional chain covers a null response, a null Error or a null
				// ErrorMessage. In each of those cases the generic text is shown.
				Snackbar.Add(response?.Error?.ErrorMessage ?? "Error al cargar hojas de ruta.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			// Any exception from building the request or calling the service ends here. Its
			// message becomes an extra argument next to the shared error text, and control then
			// reaches the empty-result return below.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		// This line runs for every non-success path, whether a failed status or a caught
		// exception. TotalItems 0 also resets the pager.
		return new GridData<RoutingItem> { TotalItems = 0, Items = Array.Empty<RoutingItem>() };
	}

	/// <summary>
	/// The text field's ValueChanged callback, the search adornment and the Buscar button all reach
	/// this handler. It stores the term first and then reloads, because ServerReload reads the
	/// field rather than taking the text as an argument.
	/// </summary>
	private async Task OnSearchAsync(string text)
	{
		_searchString = text;
		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// The new status is stored before the reload so that ServerReload, which runs during
	/// ReloadServerData, sees it.
	/// </summary>
	private async Task OnInactiveChanged(bool? inactive)
	{
		_inactiveFilter = inactive;
		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// Both filters are cleared in one step, followed by a single reload instead of one per filter.
	/// </summary>
	private async Task OnClearFiltersAsync()
	{
		_searchString = null;
		_inactiveFilter = null;
		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// RoutingFormDialog opens without a RoutingId, which is the only difference from
	/// OpenEditDialog besides the title.
	/// </summary>
	private async Task OpenCreateDialog()
	{
		var parameters = new DialogParameters<RoutingFormDialog>();
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<RoutingFormDialog>("Nueva Hoja de Ruta", parameters, options);
		var result = await dialog.Result;

		// The grid reloads only when the dialog returned a result and was not cancelled, so
		// closing with the close button or cancelling leaves the list as it is.
		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	/// <summary>
	/// The row's Id is passed as the RoutingId parameter so the same form dialog opens on that
	/// routing.
	/// </summary>
	private async Task OpenEditDialog(Guid id)
	{
		var parameters = new DialogParameters<RoutingFormDialog> { { x => x.RoutingId, id } };
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<RoutingFormDialog>("Editar Hoja de Ruta", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	/// <summary>
	/// The user is asked for confirmation with a ConfirmDialog before the service is called. The
	/// confirm text names the routing and uses the Error color for the action button.
	/// </summary>
	private async Task DeleteRouting(RoutingItem item)
	{
		var parameters = new DialogParameters<ConfirmDialog>
		{
			{ x => x.ContentText, $"¿Está seguro de que desea eliminar o desactivar la hoja de ruta '{item.Name}'?" },
			{ x => x.ButtonText, "Eliminar / Desactivar" },
			{ x => x.Color, Color.Error }
		};

		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Small };
		var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Acción", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			// DeleteAsync is called only after a confirmed dialog. The message and the fallback
			// text both speak of deleting or deactivating, so what the service does with the
			// record depends on the service, not on this page.
			var response = await RoutingService.DeleteAsync(item.Id);
			if (response.Status)
			{
				// On success the service's own message is shown when present, and the grid reloads
				// so removed or now-inactive rows update under the current filter.
				Snackbar.Add(response.Message ?? "Operación completada.", Severity.Success);
				await _dataGrid.ReloadServerData();
			}
			else
			{
				// On failure the grid is not reloaded, so the row stays as displayed.
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo eliminar la hoja de ruta.", Severity.Error);
			}
		}
	}

	/// <summary>
	/// The page renders only a PermissionGuard. It passes the permission name, Read access,
	/// ShowMessage true and BuildPageContent as child content, so the page body is built inside the
	/// guard.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", "ERP_PROD_ROUTING");
		builder.AddComponentParameter(2, "Access", PermissionAction.Read);
		builder.AddComponentParameter(3, "ShowMessage", true);
		builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildPageContent);
		builder.CloseComponent();
	}

	/// <summary>
	/// Each sequence number is a fixed literal that rises through the method, as Blazor's diffing
	/// expects. Every nested RenderFragment lambda starts again at 0 because it fills its own
	/// builder.
	/// </summary>
	private void BuildPageContent(RenderTreeBuilder builder)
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
		builder.AddComponentParameter(9, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.78,11.16l-1.42,1.42c-0.68-0.69-1.34-1.58-1.79-2.94l1.94-0.49C8.83,10.04,9.28,10.65,9.78,11.16z M11,6L7,2L3,6h3.02 C6.04,6.81,6.1,7.54,6.21,8.17l1.94-0.49C8.08,7.2,8.03,6.63,8.02,6H11z M21,6l-4-4l-4,4h2.99c-0.1,3.68-1.28,4.75-2.54,5.88 c-0.5,0.44-1.01,0.92-1.45,1.55c-0.34-0.49-0.73-0.88-1.13-1.24L9.46,13.6C10.39,14.45,11,15.14,11,17c0,0,0,0,0,0h0v5h2v-5 c0,0,0,0,0,0c0-2.02,0.71-2.66,1.79-3.63c1.38-1.24,3.08-2.78,3.2-7.37H21z\"/></g>");
		builder.AddComponentParameter(10, "Size", Size.Large);
		builder.CloseComponent();
		builder.AddContent(11, "Hojas de Ruta de Operaciones");
		builder.CloseElement();
		builder.OpenElement(12, "p");
		builder.AddAttribute(13, "class", "header-subtitle");
		builder.AddContent(14, "Secuencias de fabricación, tiempos de preparación y ejecución, estaciones y costos de mano de obra y máquina.");
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(15, "div");
		builder.AddAttribute(16, "class", "header-actions");
		// A second guard asks for Create access with ShowMessage false around the new-routing
		// button, separate from the Read guard around the page.
		builder.OpenComponent<PermissionGuard>(17);
		builder.AddComponentParameter(18, "Permission", "ERP_PROD_ROUTING");
		builder.AddComponentParameter(19, "Access", PermissionAction.Create);
		builder.AddComponentParameter(20, "ShowMessage", false);
		builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(guard =>
		{
			guard.OpenComponent<MudButton>(0);
			guard.AddComponentParameter(1, "Variant", Variant.Filled);
			guard.AddComponentParameter(2, "Color", Color.Primary);
			guard.AddComponentParameter(3, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
			// Creating the callback with this as receiver makes Blazor re-render this component
			// after OpenCreateDialog completes.
			guard.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
			guard.AddComponentParameter(5, "Size", Size.Medium);
			guard.AddComponentParameter(6, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Nueva Ruta")));
			guard.CloseComponent();
		}));
		builder.CloseComponent();
		builder.OpenComponent<ScreenHelpButton>(22);
		builder.AddComponentParameter(23, "Topic", "produccion/routings");
		builder.AddComponentParameter(24, "Title", "Hojas de Ruta de Operaciones");
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();

		builder.OpenElement(25, "div");
		builder.AddAttribute(26, "class", "app-grid-wrapper shadow-lg");
		builder.OpenComponent<MudDataGrid<RoutingItem>>(27);
		// The grid gets ServerReload as its data source instead of a fixed item list, so paging
		// and sorting happen through the service on each call.
		builder.AddComponentParameter(28, "ServerData", new Func<GridState<RoutingItem>, CancellationToken, Task<GridData<RoutingItem>>>(ServerReload));
		builder.AddComponentParameter(29, "Filterable", false);
		builder.AddComponentParameter(30, "SortMode", SortMode.Multiple);
		builder.AddComponentParameter(31, "Class", "app-premium-grid");
		builder.AddComponentParameter(32, "FixedHeader", true);
		builder.AddComponentParameter(33, "Height", "100%");
		builder.AddComponentParameter(34, "Hover", true);
		builder.AddComponentParameter(35, "Striped", true);
		builder.AddComponentParameter(36, "Dense", true);
		builder.AddComponentParameter(37, "Outlined", false);
		builder.AddComponentParameter(38, "Elevation", 0);
		builder.AddComponentParameter(39, "ToolBarContent", (RenderFragment)BuildToolBar);
		builder.AddComponentParameter(40, "Columns", (RenderFragment)BuildColumns);
		builder.AddComponentParameter(41, "PagerContent", (RenderFragment)(pager =>
		{
			pager.OpenComponent<MudDataGridPager<RoutingItem>>(0);
			pager.CloseComponent();
		}));
		// The captured grid reference is what OnSearchAsync, the dialogs and DeleteRouting use to
		// request a reload.
		builder.AddComponentReferenceCapture(42, value => _dataGrid = (MudDataGrid<RoutingItem>)value);
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}

	/// <summary>
	/// MudItem breakpoints split the toolbar row into three parts that each add up to 12 columns: 4
	/// + 3 + 5 at md and 6 + 3 + 3 at sm. At xs each part takes the full 12 and they stack.
	/// </summary>
	private void BuildToolBar(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddComponentParameter(1, "Class", "w-100");
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(0);
			grid.AddComponentParameter(1, "xs", 12);
			grid.AddComponentParameter(2, "sm", 6);
			grid.AddComponentParameter(3, "md", 4);
			grid.AddComponentParameter(4, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudTextField<string>>(0);
				item.AddComponentParameter(1, "Value", _searchString);
				// ValueChanged runs OnSearchAsync with the new text, so the search and reload run
				// from this callback and not on every keystroke unless the field's own update
				// settings say otherwise.
				item.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, OnSearchAsync));
				item.AddComponentParameter(3, "Label", "Buscar por Código o Nombre");
				item.AddComponentParameter(4, "Variant", Variant.Outlined);
				item.AddComponentParameter(5, "Adornment", Adornment.End);
				item.AddComponentParameter(6, "AdornmentIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
				item.AddComponentParameter(7, "Margin", Margin.Dense);
				item.AddComponentParameter(8, "Clearable", true);
				// The adornment click re-runs the search with the stored term instead of reading
				// the field, which gives the same result because ValueChanged has already stored
				// it.
				item.AddComponentParameter(9, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnSearchAsync(_searchString!))));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(5);
			grid.AddComponentParameter(6, "xs", 12);
			grid.AddComponentParameter(7, "sm", 3);
			grid.AddComponentParameter(8, "md", 3);
			grid.AddComponentParameter(9, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudSelect<bool?>>(0);
				item.AddComponentParameter(1, "Value", _inactiveFilter);
				item.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<bool?>(this, OnInactiveChanged));
				item.AddComponentParameter(3, "Label", "Estado");
				item.AddComponentParameter(4, "Variant", Variant.Outlined);
				item.AddComponentParameter(5, "Margin", Margin.Dense);
				item.AddComponentParameter(6, "Clearable", true);
				item.AddComponentParameter(7, "ChildContent", (RenderFragment)(select =>
				{
					select.OpenComponent<MudSelectItem<bool?>>(0);
					select.AddComponentParameter(1, "Value", (bool?)null);
					select.AddComponentParameter(2, "ChildContent", (RenderFragment)(option => option.AddContent(0, "Todos")));
					select.CloseComponent();

					select.OpenComponent<MudSelectItem<bool?>>(3);
					select.AddComponentParameter(4, "Value", (bool?)false);
					select.AddComponentParameter(5, "ChildContent", (RenderFragment)(option => option.AddContent(0, "Activas")));
					select.CloseComponent();

					select.OpenComponent<MudSelectItem<bool?>>(6);
					select.AddComponentParameter(7, "Value", (bool?)true);
					select.AddComponentParameter(8, "ChildContent", (RenderFragment)(option => option.AddContent(0, "Inactivas")));
					select.CloseComponent();
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(10);
			grid.AddComponentParameter(11, "xs", 12);
			grid.AddComponentParameter(12, "sm", 3);
			grid.AddComponentParameter(13, "md", 5);
			grid.AddComponentParameter(14, "Class", "d-flex justify-end gap-2 align-center");
			grid.AddComponentParameter(15, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudButton>(0);
				item.AddComponentParameter(1, "Variant", Variant.Text);
				item.AddComponentParameter(2, "Color", Color.Default);
				item.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
				item.AddComponentParameter(4, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Limpiar Filtros")));
				item.CloseComponent();

				item.OpenComponent<MudButton>(5);
				item.AddComponentParameter(6, "Variant", Variant.Filled);
				item.AddComponentParameter(7, "Color", Color.Primary);
				// Buscar repeats the search with the current stored term, so the grid reloads even
				// when the text did not change.
				item.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OnSearchAsync(_searchString!))));
				item.AddComponentParameter(9, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Buscar")));
				item.CloseComponent();
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// These columns read RoutingItem properties through expressions, and most are marked Sortable,
	/// so sort choices on them reach ServerReload through the grid state.
	/// </summary>
	private void BuildColumns(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PropertyColumn<RoutingItem, string>>(0);
		builder.AddComponentParameter(1, "Property", (Expression<Func<RoutingItem, string>>)(x => x.Code));
		builder.AddComponentParameter(2, "Title", "Código");
		builder.AddComponentParameter(3, "Sortable", true);
		builder.AddComponentParameter(4, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<RoutingItem, string>>(5);
		builder.AddComponentParameter(6, "Property", (Expression<Func<RoutingItem, string>>)(x => x.Name));
		builder.AddComponentParameter(7, "Title", "Nombre de la Ruta");
		builder.AddComponentParameter(8, "Sortable", true);
		builder.AddComponentParameter(9, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<RoutingItem, string>>(10);
		builder.AddComponentParameter(11, "Property", (Expression<Func<RoutingItem, string>>)(x => x.OutputProductName));
		builder.AddComponentParameter(12, "Title", "Producto Asociado");
		builder.AddComponentParameter(13, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<RoutingItem, int>>(14);
		builder.AddComponentParameter(15, "Property", (Expression<Func<RoutingItem, int>>)(x => x.Version));
		builder.AddComponentParameter(16, "Title", "Versión");
		builder.AddComponentParameter(17, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<RoutingItem, int>>(18);
		builder.AddComponentParameter(19, "Property", (Expression<Func<RoutingItem, int>>)(x => x.OperationsCount));
		builder.AddComponentParameter(20, "Title", "Pasos");
		builder.AddComponentParameter(21, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<RoutingItem, decimal>>(22);
		builder.AddComponentParameter(23, "Property", (Expression<Func<RoutingItem, decimal>>)(x => x.TotalEstimatedTimeMinutes));
		builder.AddComponentParameter(24, "Title", "Tiempo Est. (min)");
		// N1 shows one decimal with group separators, so 12.34 minutes displays as 12.3.
		builder.AddComponentParameter(25, "Format", "N1");
		builder.AddComponentParameter(26, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<RoutingItem, decimal>>(27);
		builder.AddComponentParameter(28, "Property", (Expression<Func<RoutingItem, decimal>>)(x => x.TotalEstimatedCostPerUnit));
		builder.AddComponentParameter(29, "Title", "Costo Est./u");
		// C2 formats the cost as currency with two decimals, using the current culture's symbol
		// and separators.
		builder.AddComponentParameter(30, "Format", "C2");
		builder.AddComponentParameter(31, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<RoutingItem>>(32);
		builder.AddComponentParameter(33, "Title", "Estado");
		builder.AddComponentParameter(34, "Sortable", true);
		builder.AddComponentParameter(35, "Tag", "x => x.Inactive");
		// Each row gets a small chip. Inactive true gives the Error color with Inactiva, and false
		// gives Success with Activa.
		builder.AddComponentParameter(36, "CellTemplate", (RenderFragment<CellContext<RoutingItem>>)(context => cell =>
		{
			cell.OpenComponent<MudChip<string>>(0);
			cell.AddComponentParameter(1, "Size", (Size?)Size.Small);
			cell.AddComponentParameter(2, "Color", (Color?)(context.Item.Inactive ? Color.Error : Color.Success));
			cell.AddComponentParameter(3, "Class", "syrilix-chip-text");
			cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, context.Item.Inactive ? "Inactiva" : "Activa")));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<RoutingItem>>(37);
		builder.AddComponentParameter(38, "Title", "Acciones");
		builder.AddComponentParameter(39, "Sortable", false);
		builder.AddComponentParameter(40, "Filterable", false);
		builder.AddComponentParameter(41, "CellStyle", "text-align: right");
		// Each row holds two icon buttons, each behind its own guard with ShowMessage false. Edit
		// needs Edit access and delete needs Delete access, so a user may see one, both or
		// neither.
		builder.AddComponentParameter(42, "CellTemplate", (RenderFragment<CellContext<RoutingItem>>)(context => cell =>
		{
			cell.OpenComponent<MudStack>(0);
			cell.AddComponentParameter(1, "Row", true);
			cell.AddComponentParameter(2, "Spacing", 0);
			cell.AddComponentParameter(3, "Justify", (Justify?)Justify.FlexEnd);
			cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<PermissionGuard>(0);
				stack.AddComponentParameter(1, "Permission", "ERP_PROD_ROUTING");
				stack.AddComponentParameter(2, "Access", PermissionAction.Edit);
				stack.AddComponentParameter(3, "ShowMessage", false);
				stack.AddComponentParameter(4, "ChildContent", (RenderFragment)(guard =>
				{
					guard.OpenComponent<MudTooltip>(0);
					guard.AddComponentParameter(1, "Text", "Editar Ruta");
					guard.AddComponentParameter(2, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(0);
						tooltip.AddComponentParameter(1, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
						tooltip.AddComponentParameter(2, "Color", Color.Primary);
						tooltip.AddComponentParameter(3, "Size", Size.Small);
						// The lambda captures this row's context, so each edit button opens the
						// dialog for its own routing's Id.
						tooltip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => OpenEditDialog(context.Item.Id))));
						tooltip.CloseComponent();
					}));
					guard.CloseComponent();
				}));
				stack.CloseComponent();

				stack.OpenComponent<PermissionGuard>(5);
				stack.AddComponentParameter(6, "Permission", "ERP_PROD_ROUTING");
				stack.AddComponentParameter(7, "Access", PermissionAction.Delete);
				stack.AddComponentParameter(8, "ShowMessage", false);
				stack.AddComponentParameter(9, "ChildContent", (RenderFragment)(guard =>
				{
					guard.OpenComponent<MudTooltip>(0);
					guard.AddComponentParameter(1, "Text", "Eliminar o Desactivar");
					guard.AddComponentParameter(2, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(0);
						tooltip.AddComponentParameter(1, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
						tooltip.AddComponentParameter(2, "Color", Color.Error);
						tooltip.AddComponentParameter(3, "Size", Size.Small);
						// The whole RoutingItem is passed so DeleteRouting can show the routing's
						// name in the confirmation and send its Id to the service.
						tooltip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => DeleteRouting(context.Item))));
						tooltip.CloseComponent();
					}));
					guard.CloseComponent();
				}));
				stack.CloseComponent();
			}));
			cell.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
