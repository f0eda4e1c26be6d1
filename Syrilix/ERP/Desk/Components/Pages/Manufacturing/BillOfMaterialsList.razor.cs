/*
 * Shows a server-paged grid of bills of materials and lets the user search them, filter them by
 * active state, create, edit, delete and open a material explosion view. The grid calls
 * ServerReload whenever it needs rows. ServerReload builds a search request from the search term
 * and state filter held in fields, calls the service and turns the response into grid data.
 * Toolbar handlers and dialog results change those fields and then force a reload through the grid
 * reference captured during rendering. The markup is built by hand in BuildRenderTree and its
 * helper builders, and each action is wrapped in a permission guard for the same permission code.
 */
using System.Linq.Expressions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Manufacturing;

/// <summary>
/// Both routes render the same component, so the list, its filters and its actions are the same at
/// either address.
/// </summary>
[Route("/manufacturing/boms")]
[Route("/production/formulas")]
public class BillOfMaterialsList : ComponentBase
{
	/// <summary>
	/// Permission code checked by every PermissionGuard on the page; only the access level differs:
	/// Read for the page, and Create, Edit or Delete for each action.
	/// </summary>
	private const string BomPermission = "ERP_PROD_BOM";

	[Inject]
	private IBillOfMaterialsService BomService { get; set; } = null!;
	[Inject]
	private IDialogService DialogService { get; set; } = null!;
	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	/// <summary>
	/// Set by the component reference capture in BuildRenderTree. It holds null until the first
	/// render, so the reload calls in the handlers depend on the grid having been rendered first.
	/// </summary>
	private MudDataGrid<BomListItem> _dataGrid = null!;
	/// <summary>
	/// Search term sent as Term on every reload. It stays null until the user types or after the
	/// filters are cleared.
	/// </summary>
	private string? _searchString;
	private bool? _inactiveFilter = false;

	/// <summary>
	/// Data callback for the grid, passed as its ServerData parameter. It reads the two filter
	/// fields at call time, so any handler that changes them must trigger a reload for the new
	/// values to apply. Every failure path returns an empty page instead of throwing.
	/// </summary>
	private async Task<GridData<BomListItem>> ServerReload(GridState<BomListItem> state, CancellationToken ct)
	{
		try
		{
			SearchBomRequest request = new()
			{
				Term = _searchString,
				Inactive = _inactiveFilter
			};

			// The grid state and the "Code asc" string both go to MapState, which fills in the
			// rest of the request before the service call.
			request.MapState(state, "Code asc");

			var response = await BomService.SearchBomsAsync(request, ct);

			// Rows are shown only when the response exists, reports success and carries data. A
			// successful response with null Data falls through to the error message and the empty
			// result.
			if (response is not null && response.Status && response.Data is not null)
			{
				return response.ToGridData();
			}

			// Shows the server's error text when one is present and the fixed message otherwise.
			// This also covers a null response.
			Snackbar.Add(response?.Error?.ErrorMessage ?? "Error al cargar listas de materiales.", Severity.Error);
		}
		catch (Exception ex)
		{
			// Exceptions from the request or the service are caught here, so the grid still gets
			// the empty result below and does not fail.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}

		// With zero total items and an empty list, the pager shows no pages rather than keeping
		// stale rows.
		return new GridData<BomListItem> { TotalItems = 0, Items = [] };
	}

	/// <summary>
	/// Stores the term first and then reloads, because ServerReload reads _searchString and not the
	/// argument.
	/// </summary>
	private async Task OnSearchAsync(string? text)
	{
		_searchString = text;
		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// Called by the state select, including when the select is cleared to null. The new value
	/// takes effect on the reload that follows.
	/// </summary>
	private async Task OnInactiveChanged(bool? inactive)
	{
		_inactiveFilter = inactive;
		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// Both filters go to null, which means no state filter at all. This differs from the initial
	/// false, so after clearing, inactive records are listed too.
	/// </summary>
	private async Task OnClearFiltersAsync()
	{
		_searchString = null;
		_inactiveFilter = null;
		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// Opens the form dialog with no BomId. The grid reloads only when the dialog closes with a
	/// result that is not cancelled.
	/// </summary>
	private async Task OpenCreateDialog()
	{
		var parameters = new DialogParameters<BomFormDialog>();
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };

		var dialog = await DialogService.ShowAsync<BomFormDialog>("Nueva Lista de Materiales (BOM)", parameters, options);
		// Waits until the dialog closes. The reload below therefore happens after any save the
		// dialog made.
		var result = await dialog.Result;

		// A null result or a cancelled one (the close button, for example) leaves the grid as it
		// is.
		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	/// <summary>
	/// Same flow as OpenCreateDialog, except that BomId is set. This lets the same form dialog load
	/// an existing record.
	/// </summary>
	private async Task OpenEditDialog(Guid id)
	{
		// The typed DialogParameters binds the id to the dialog's BomId property through the
		// expression, so renaming that property is caught at compile time.
		var parameters = new DialogParameters<BomFormDialog> { { x => x.BomId, id } };
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };

		var dialog = await DialogService.ShowAsync<BomFormDialog>("Editar Lista de Materiales (BOM)", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	/// <summary>
	/// Opens a view that only displays data. The result is not awaited and the grid is not reloaded
	/// afterwards.
	/// </summary>
	private async Task OpenExplosionDialog(BomListItem item)
	{
		var parameters = new DialogParameters<BomExplosionDialog>
		{
			{ x => x.BomId, item.Id },
			{ x => x.BomName, item.Name }
		};
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraLarge, FullWidth = true };

		// The record's name appears both in the title and as the BomName parameter.
		await DialogService.ShowAsync<BomExplosionDialog>($"Explosión de Materiales - {item.Name}", parameters, options);
	}

	/// <summary>
	/// Asks for confirmation first and calls the service only after a confirmation that is not
	/// cancelled. Because the confirmation text names both deletion and deactivation, the success
	/// message comes from the server's Message when it sends one.
	/// </summary>
	private async Task DeleteBom(BomListItem item)
	{
		var parameters = new DialogParameters<ConfirmDialog>
		{
			{ x => x.ContentText, $"¿Está seguro de que desea eliminar o desactivar la lista de materiales '{item.Name}'?" },
			{ x => x.ButtonText, "Eliminar / Desactivar" },
			{ x => x.Color, Color.Error }
		};
		var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Large };

		var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Acción", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			// No cancellation token is passed, so the deletion runs to completion even if the user
			// leaves the page.
			var deleteResponse = await BomService.DeleteAsync(item.Id);
			// The grid reloads only on success. On failure the current rows stay and the error is
			// shown instead.
			if (deleteResponse.Status)
			{
				Snackbar.Add(deleteResponse.Message ?? "Operación completada.", Severity.Success);
				await _dataGrid.ReloadServerData();
			}
			else
			{
				Snackbar.Add(deleteResponse.Error?.ErrorMessage ?? "No se pudo eliminar el BOM.", Severity.Error);
			}
		}
	}

	/// <summary>
	/// Builds the markup by hand with fixed sequence numbers. Blazor compares frames by these
	/// numbers between renders, so each number must stay constant for its call site and unique
	/// within its builder. Gaps such as 60 to 127 leave room for the toolbar and column fragments.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Page-level guard: without Read access nothing below is built, and ShowMessage true tells
		// the guard to show its message instead.
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", BomPermission);
		builder.AddComponentParameter(2, "Access", PermissionAction.Read);
		builder.AddComponentParameter(3, "ShowMessage", true);
		// The whole page is the guard's child content, so the grid and its ServerReload only exist
		// once this guard renders its content.
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(page =>
		{
			page.OpenElement(5, "div");
			page.AddAttribute(6, "class", "inventory-container");

			page.OpenElement(8, "div");
			page.AddAttribute(9, "class", "inventory-header");

			page.OpenElement(11, "div");
			page.AddAttribute(12, "class", "header-info");
			page.OpenElement(14, "h1");
			page.AddAttribute(15, "class", "header-title d-flex align-center gap-2");
			page.OpenComponent<MudIcon>(17);
			page.AddComponentParameter(18, "Icon", Icons.Material.Filled.FormatListBulleted);
			page.AddComponentParameter(19, "Size", Size.Large);
			page.CloseComponent();
			page.AddContent(20, "Listas de Materiales (BOM)");
			page.CloseElement();
			page.AddMarkupContent(22, "<p class=\"header-subtitle\">Fichas técnicas de fabricación, estructura multinivel de insumos, porcentaje de merma y costeo dinámico.</p>");
			page.CloseElement();

			page.OpenElement(24, "div");
			page.AddAttribute(25, "class", "header-actions");
			page.OpenComponent<PermissionGuard>(27);
			page.AddComponentParameter(28, "Permission", BomPermission);
			page.AddComponentParameter(29, "Access", PermissionAction.Create);
			page.AddComponentParameter(30, "ShowMessage", false);
			page.AddAttribute(31, "ChildContent", (RenderFragment)(guard =>
			{
				guard.OpenComponent<MudButton>(32);
				guard.AddComponentParameter(33, "Variant", Variant.Filled);
				guard.AddComponentParameter(34, "Color", Color.Primary);
				guard.AddComponentParameter(35, "StartIcon", Icons.Material.Filled.Add);
				// EventCallback.Factory with this as receiver makes Blazor re-render this
				// component after OpenCreateDialog completes.
				guard.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenCreateDialog));
				guard.AddComponentParameter(37, "Size", Size.Medium);
				guard.AddAttribute(38, "ChildContent", (RenderFragment)(button => button.AddContent(39, "Nuevo BOM")));
				guard.CloseComponent();
			}));
			page.CloseComponent();
			page.OpenComponent<ScreenHelpButton>(41);
			page.AddComponentParameter(42, "Topic", "produccion/bom");
			page.AddComponentParameter(43, "Title", "Listas de Materiales (BOM)");
			page.CloseComponent();
			page.CloseElement();

			page.CloseElement();

			page.OpenElement(45, "div");
			page.AddAttribute(46, "class", "app-grid-wrapper shadow-lg");
			page.OpenComponent<MudDataGrid<BomListItem>>(48);
			// Passing ServerReload as ServerData makes the grid fetch paged and sorted rows
			// itself. Filterable false keeps the grid's own filter UI off, so filtering happens
			// only through the toolbar fields.
			page.AddComponentParameter(49, "ServerData", new Func<GridState<BomListItem>, CancellationToken, Task<GridData<BomListItem>>>(ServerReload));
			page.AddComponentParameter(50, "Filterable", false);
			page.AddComponentParameter(51, "SortMode", SortMode.Multiple);
			page.AddComponentParameter(52, "Class", "app-premium-grid");
			page.AddComponentParameter(53, "FixedHeader", true);
			page.AddComponentParameter(54, "Height", "100%");
			page.AddComponentParameter(55, "Hover", true);
			page.AddComponentParameter(56, "Striped", true);
			page.AddComponentParameter(57, "Dense", true);
			page.AddComponentParameter(58, "Outlined", false);
			page.AddComponentParameter(59, "Elevation", 0);
			// The toolbar and the columns are built in separate methods. Each receives its own
			// builder, so its sequence numbers only have to be unique inside that method.
			page.AddAttribute(60, "ToolBarContent", (RenderFragment)BuildToolBar);
			page.AddAttribute(127, "Columns", (RenderFragment)BuildColumns);
			page.AddAttribute(233, "PagerContent", (RenderFragment)(pager =>
			{
				pager.OpenComponent<MudDataGridPager<BomListItem>>(234);
				pager.CloseComponent();
			}));
			// Captures the grid instance after it renders. All ReloadServerData calls in this
			// class go through this field.
			page.AddComponentReferenceCapture(235, grid => _dataGrid = (MudDataGrid<BomListItem>)grid);
			page.CloseComponent();
			page.CloseElement();

			page.CloseElement();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Lays out three toolbar cells in a responsive MudGrid: search, state select and buttons. The
	/// xs, sm and md values give each cell's width out of 12 at each breakpoint.
	/// </summary>
	private void BuildToolBar(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(61);
		builder.AddComponentParameter(62, "Class", "w-100");
		builder.AddAttribute(63, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(64);
			grid.AddComponentParameter(65, "xs", 12);
			grid.AddComponentParameter(66, "sm", 6);
			grid.AddComponentParameter(67, "md", 4);
			grid.AddAttribute(68, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudTextField<string>>(69);
				// The field is bound one way from _searchString. ValueChanged writes the new text
				// back through OnSearchAsync, which also reloads.
				item.AddComponentParameter(70, "Value", _searchString);
				item.AddComponentParameter(71, "ValueChanged", EventCallback.Factory.Create<string>(this, s => OnSearchAsync(s)));
				item.AddComponentParameter(72, "Label", "Buscar por Código o Nombre");
				item.AddComponentParameter(73, "Variant", Variant.Outlined);
				item.AddComponentParameter(74, "Adornment", Adornment.End);
				item.AddComponentParameter(75, "AdornmentIcon", Icons.Material.Filled.Search);
				item.AddComponentParameter(76, "Margin", Margin.Dense);
				item.AddComponentParameter(77, "Clearable", true);
				// The search icon re-runs the search with the term already stored. It does not
				// read the field again.
				item.AddComponentParameter(78, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSearchAsync(_searchString)));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(80);
			grid.AddComponentParameter(81, "xs", 12);
			grid.AddComponentParameter(82, "sm", 3);
			grid.AddComponentParameter(83, "md", 3);
			grid.AddAttribute(84, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudSelect<bool?>>(85);
				// Shows the current filter value. A change goes through OnInactiveChanged, which
				// updates the field and reloads.
				item.AddComponentParameter(86, "Value", _inactiveFilter);
				item.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<bool?>(this, OnInactiveChanged));
				item.AddComponentParameter(88, "Label", "Estado");
				item.AddComponentParameter(89, "Variant", Variant.Outlined);
				item.AddComponentParameter(90, "Margin", Margin.Dense);
				item.AddComponentParameter(91, "Clearable", true);
				item.AddAttribute(92, "ChildContent", (RenderFragment)(select =>
				{
					// Each option takes four sequence numbers (sequence to sequence + 3), so the
					// start values 93, 98 and 103 keep the ranges apart.
					AddStatusOption(select, 93, null, "Todos");
					AddStatusOption(select, 98, false, "Activos");
					AddStatusOption(select, 103, true, "Inactivos");
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(108);
			grid.AddComponentParameter(109, "xs", 12);
			grid.AddComponentParameter(110, "sm", 3);
			grid.AddComponentParameter(111, "md", 5);
			grid.AddComponentParameter(112, "Class", "d-flex justify-end gap-2 align-center");
			grid.AddAttribute(113, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudButton>(114);
				item.AddComponentParameter(115, "Variant", Variant.Text);
				item.AddComponentParameter(116, "Color", Color.Default);
				item.AddComponentParameter(117, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
				item.AddAttribute(118, "ChildContent", (RenderFragment)(button => button.AddContent(119, "Limpiar Filtros")));
				item.CloseComponent();

				item.OpenComponent<MudButton>(121);
				item.AddComponentParameter(122, "Variant", Variant.Filled);
				item.AddComponentParameter(123, "Color", Color.Primary);
				item.AddComponentParameter(124, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSearchAsync(_searchString)));
				item.AddAttribute(125, "ChildContent", (RenderFragment)(button => button.AddContent(126, "Buscar")));
				item.CloseComponent();
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Adds one select option with a nullable bool value. For example, sequence 98 gives the item
	/// 98, Value 99, ChildContent 100 and the text 101.
	/// </summary>
	private static void AddStatusOption(RenderTreeBuilder builder, int sequence, bool? value, string text)
	{
		builder.OpenComponent<MudSelectItem<bool?>>(sequence);
		builder.AddComponentParameter(sequence + 1, "Value", value);
		builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(option => option.AddContent(sequence + 3, text)));
		builder.CloseComponent();
	}

	/// <summary>
	/// Defines the grid's columns. The property expressions let the grid read each value, and
	/// Sortable marks the columns whose sorting goes through the grid state that ServerReload
	/// receives.
	/// </summary>
	private void BuildColumns(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PropertyColumn<BomListItem, string>>(128);
		builder.AddComponentParameter(129, "Property", (Expression<Func<BomListItem, string>>)(x => x.Code));
		builder.AddComponentParameter(130, "Title", "Código");
		builder.AddComponentParameter(131, "Sortable", true);
		builder.AddComponentParameter(132, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<BomListItem, string>>(134);
		builder.AddComponentParameter(135, "Property", (Expression<Func<BomListItem, string>>)(x => x.Name));
		builder.AddComponentParameter(136, "Title", "Nombre del BOM");
		builder.AddComponentParameter(137, "Sortable", true);
		builder.AddComponentParameter(138, "Filterable", false);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<BomListItem, string>>(140);
		builder.AddComponentParameter(141, "Property", (Expression<Func<BomListItem, string>>)(x => x.OutputProductName));
		builder.AddComponentParameter(142, "Title", "Producto a Fabricar");
		builder.AddComponentParameter(143, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<BomListItem, decimal>>(145);
		builder.AddComponentParameter(146, "Property", (Expression<Func<BomListItem, decimal>>)(x => x.OutputQuantity));
		builder.AddComponentParameter(147, "Title", "Cantidad Lote");
		// N2 is the standard numeric format with two decimals and group separators; under en-US,
		// 1234.5 shows as "1,234.50".
		builder.AddComponentParameter(148, "Format", "N2");
		builder.AddComponentParameter(149, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<BomListItem, int>>(151);
		builder.AddComponentParameter(152, "Property", (Expression<Func<BomListItem, int>>)(x => x.ItemsCount));
		builder.AddComponentParameter(153, "Title", "Insumos");
		builder.AddComponentParameter(154, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<BomListItem, decimal>>(156);
		builder.AddComponentParameter(157, "Property", (Expression<Func<BomListItem, decimal>>)(x => x.DirectCost));
		builder.AddComponentParameter(158, "Title", "Costo Directo");
		// C2 is the standard currency format with two decimals, using the symbol and separators of
		// the current culture.
		builder.AddComponentParameter(159, "Format", "C2");
		builder.AddComponentParameter(160, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<BomListItem, decimal>>(162);
		builder.AddComponentParameter(163, "Property", (Expression<Func<BomListItem, decimal>>)(x => x.TotalCost));
		builder.AddComponentParameter(164, "Title", "Costo Total");
		builder.AddComponentParameter(165, "Format", "C2");
		builder.AddComponentParameter(166, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<BomListItem, decimal>>(168);
		builder.AddComponentParameter(169, "Property", (Expression<Func<BomListItem, decimal>>)(x => x.SuggestedPrice));
		builder.AddComponentParameter(170, "Title", "Precio Sugerido");
		builder.AddComponentParameter(171, "Format", "C2");
		builder.AddComponentParameter(172, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<BomListItem>>(174);
		builder.AddComponentParameter(175, "Title", "Estado");
		builder.AddComponentParameter(176, "Sortable", true);
		// This column has no Property, so SortBy supplies the sort key: the Inactive flag, boxed
		// as an object.
		builder.AddComponentParameter(177, "SortBy", (Func<BomListItem, object>)(x => x.Inactive));
		builder.AddComponentParameter(178, "CellTemplate", (RenderFragment<CellContext<BomListItem>>)(context => cell =>
		{
			cell.OpenComponent<MudChip<string>>(179);
			cell.AddComponentParameter(180, "Size", (Size?)Size.Small);
			// Inactive rows get the error colour and the "Inactivo" text, and active rows get the
			// success colour and "Activo". Both come from the same flag.
			cell.AddComponentParameter(181, "Color", (Color?)(context.Item.Inactive ? Color.Error : Color.Success));
			cell.AddComponentParameter(182, "Class", "syrilix-chip-text");
			cell.AddAttribute(183, "ChildContent", (RenderFragment)(chip => chip.AddContent(184, context.Item.Inactive ? "Inactivo" : "Activo")));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<BomListItem>>(186);
		builder.AddComponentParameter(187, "Title", "Acciones");
		builder.AddComponentParameter(188, "Sortable", false);
		builder.AddComponentParameter(189, "Filterable", false);
		builder.AddComponentParameter(190, "CellStyle", "text-align: right");
		// Builds the row's action buttons, aligned to the right. The explosion button is guarded
		// only by the page's Read check, while edit and delete each have their own guard.
		builder.AddComponentParameter(191, "CellTemplate", (RenderFragment<CellContext<BomListItem>>)(context => cell =>
		{
			cell.OpenComponent<MudStack>(192);
			cell.AddComponentParameter(193, "Row", true);
			cell.AddComponentParameter(194, "Spacing", 0);
			cell.AddComponentParameter(195, "Justify", (Justify?)Justify.FlexEnd);
			cell.AddAttribute(196, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudTooltip>(197);
				stack.AddComponentParameter(198, "Text", "Explosión de Materiales (Multinivel)");
				stack.AddAttribute(199, "ChildContent", (RenderFragment)(tooltip =>
				{
					tooltip.OpenComponent<MudIconButton>(200);
					tooltip.AddComponentParameter(201, "Icon", Icons.Material.Filled.AccountTree);
					tooltip.AddComponentParameter(202, "Color", Color.Warning);
					tooltip.AddComponentParameter(203, "Size", Size.Small);
					// The lambda captures context.Item, so each row's button opens the explosion
					// dialog for its own record.
					tooltip.AddComponentParameter(204, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenExplosionDialog(context.Item)));
					tooltip.CloseComponent();
				}));
				stack.CloseComponent();

				// Edit guard with ShowMessage false: users without Edit access see no button and
				// no message in the cell.
				stack.OpenComponent<PermissionGuard>(206);
				stack.AddComponentParameter(207, "Permission", BomPermission);
				stack.AddComponentParameter(208, "Access", PermissionAction.Edit);
				stack.AddComponentParameter(209, "ShowMessage", false);
				stack.AddAttribute(210, "ChildContent", (RenderFragment)(guard =>
				{
					guard.OpenComponent<MudTooltip>(211);
					guard.AddComponentParameter(212, "Text", "Editar BOM");
					guard.AddAttribute(213, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(214);
						tooltip.AddComponentParameter(215, "Icon", Icons.Material.Filled.Edit);
						tooltip.AddComponentParameter(216, "Color", Color.Primary);
						tooltip.AddComponentParameter(217, "Size", Size.Small);
						tooltip.AddComponentParameter(218, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEditDialog(context.Item.Id)));
						tooltip.CloseComponent();
					}));
					guard.CloseComponent();
				}));
				stack.CloseComponent();

				// Delete guard with the same hidden behaviour. The button passes the whole row
				// item, because DeleteBom needs the name for the confirmation text as well as the
				// id.
				stack.OpenComponent<PermissionGuard>(220);
				stack.AddComponentParameter(221, "Permission", BomPermission);
				stack.AddComponentParameter(222, "Access", PermissionAction.Delete);
				stack.AddComponentParameter(223, "ShowMessage", false);
				stack.AddAttribute(224, "ChildContent", (RenderFragment)(guard =>
				{
					guard.OpenComponent<MudTooltip>(225);
					guard.AddComponentParameter(226, "Text", "Eliminar o Desactivar");
					guard.AddAttribute(227, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(228);
						tooltip.AddComponentParameter(229, "Icon", Icons.Material.Filled.Delete);
						tooltip.AddComponentParameter(230, "Color", Color.Error);
						tooltip.AddComponentParameter(231, "Size", Size.Small);
						tooltip.AddComponentParameter(232, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBom(context.Item)));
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
