/*
 * Shows a stock-control page that lists products in a server-paged MudDataGrid and lets users
 * filter them and open a manual stock adjustment dialog. The grid calls ServerReload whenever it
 * needs rows. ServerReload builds a SearchProductRequest from the grid state plus the filter
 * fields held on the component, and the toolbar controls write those same fields. Category, brand
 * and stock-filter changes reload the grid at once. The text search only reloads when the search
 * action or button fires. The whole page is rendered by hand through RenderTreeBuilder and wrapped
 * in a PermissionGuard, and each row's adjustment button sits behind a second guard.
 */
using System.Linq.Expressions;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Color = MudBlazor.Color;
using Size = MudBlazor.Size;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

[Route("/stock")]
public class Stock : ComponentBase
{
	/// <summary>
	/// SVG path markup, passed as the Icon value of MudIcon or as a button's StartIcon, and never
	/// parsed by this class.
	/// </summary>
	private const string StockIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 2H4c-1 0-2 .9-2 2v3.01c0 .72.43 1.34 1 1.69V20c0 1.1 1.1 2 2 2h14c.9 0 2-.9 2-2V8.7c.57-.35 1-.97 1-1.69V4c0-1.1-1-2-2-2zm-5 12H9v-2h6v2zm5-7H4V4l16-.02V7z\"/>";
	private static readonly string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.090-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>".Replace("3.090-", "3.09-");
	private const string AdjustmentIcon = "<path clip-rule=\"evenodd\" d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M22.7 19l-9.1-9.1c.9-2.3.4-5-1.5-6.9-2-2-5-2.4-7.4-1.3L9 6 6 9 1.6 4.7C.4 7.1.9 10.1 2.9 12.1c1.9 1.9 4.6 2.4 6.9 1.5l9.1 9.1c.4.4 1 .4 1.4 0l2.3-2.3c.5-.4.5-1.1.1-1.4z\"/>";

	/// <summary>
	/// Used only by ServerReload; each grid page, sort or reload produces one SearchProductsAsync
	/// call.
	/// </summary>
	[Inject] private IProductService ProductService { get; set; }
	[Inject] private IPermissionService PermissionService { get; set; }
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;

	/// <summary>
	/// Assigned by the reference capture in RenderPage, so it is only set after the first render;
	/// every handler that calls ReloadServerData relies on the grid having rendered already.
	/// </summary>
	private MudDataGrid<ProductItem> _dataGrid = null!;
	/// <summary>
	/// Written by the search filter's SearchTermChanged callback without a reload, so typing alone
	/// does not refresh the grid.
	/// </summary>
	private string? _searchTerm;
	private bool _includeBarcode = false;
	private Guid? _selectedCategoryId;
	private Guid? _selectedMarkId;
	/// <summary>
	/// Holds one of "negative", "out", "low" or "ok" from the stock-filter select, or null when the
	/// select is cleared; the string is sent as-is and its meaning is decided server-side.
	/// </summary>
	private string? _stockFilter;

	protected override async Task OnInitializedAsync()
	{
		// A failure here is reported in a snackbar instead of being thrown, so initialization
		// completes and the page still renders.
		try
		{
			await PermissionService.LoadPermissionsAsync();
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
		}
	}

	private async Task<GridData<ProductItem>> ServerReload(GridState<ProductItem> state, CancellationToken ct)
	{
		// Looks for a grid filter on the column whose property is "Name"; a missing filter or a
		// null value leaves filterTerm null.
		string? filterTerm = state.FilterDefinitions.FirstOrDefault(f => f.Column?.PropertyName == "Name")?.Value?.ToString();
		// The toolbar search wins whenever it has non-blank text, and the grid filter is the
		// fallback. Example: _searchTerm "  " with a filter "abc" gives Name "abc"; _searchTerm
		// "xyz" gives "xyz" whatever the filter says; both blank gives null.
		string? finalSearchTerm = string.IsNullOrWhiteSpace(_searchTerm) ? (string.IsNullOrWhiteSpace(filterTerm) ? null : filterTerm) : _searchTerm;

		// Term always carries the raw toolbar text, even when Name came from the grid filter, so
		// the two properties can differ.
		var request = new SearchProductRequest
		{
			Name = finalSearchTerm,
			Term = _searchTerm,
			IncludeBarcode = _includeBarcode,
			MarkId = _selectedMarkId,
			CategoryId = _selectedCategoryId,
			StockFilter = _stockFilter
		};

		// Copies the grid's paging and sorting state onto the request through the MapState
		// extension, passing "Id desc" along with it.
		request.MapState(state, "Id desc");

		var response = await ProductService.SearchProductsAsync(request, ct);

		// Any unusable response, whether null, Status false or null Data, becomes an empty page
		// with a total of zero, so the grid and pager show no rows instead of failing.
		if (response == null || !response.Status || response.Data == null)
		{
			return new GridData<ProductItem>
			{
				TotalItems = 0,
				Items = []
			};
		}

		return new GridData<ProductItem>
		{
			TotalItems = response.Data.TotalCount,
			Items = response.Data.Items
		};
	}

	/// <summary>
	/// Reloads using whatever _searchTerm and _includeBarcode currently hold; this is how a typed
	/// search actually takes effect.
	/// </summary>
	private Task OnSearchAsync() => _dataGrid.ReloadServerData();

	/// <summary>
	/// Stores the new id before reloading because ServerReload reads the field; clearing the
	/// autocomplete passes null, which removes the category criterion.
	/// </summary>
	private async Task OnCategoryChanged(Guid? categoryId)
	{
		_selectedCategoryId = categoryId;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnMarkChanged(Guid? markId)
	{
		_selectedMarkId = markId;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnStockFilterChanged(string? stockFilter)
	{
		_stockFilter = stockFilter;
		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// Resets all five filter fields first, because ReloadServerData calls ServerReload and it must
	/// read the cleared values; the grid's own paging and sort state is left as it is.
	/// </summary>
	private async Task OnClearFiltersAsync()
	{
		_searchTerm = null;
		_includeBarcode = false;
		_selectedCategoryId = null;
		_selectedMarkId = null;
		_stockFilter = null;

		await _dataGrid.ReloadServerData();
	}

	/// <summary>
	/// The closure in the actions column captures the row's ProductItem, so each button opens the
	/// dialog for its own row.
	/// </summary>
	private async Task OpenAdjustmentDialog(ProductItem product)
	{
		var parameters = new DialogParameters<ManualStockAdjustmentDialog>
		{
			{ x => x.ProductId,  product.ProductId},
			{ x => x.ProductName, product.Name },
			{ x => x.ProductCode, product.ProductCode.ToString() },
			{ x => x.UnitName, product.UnitName },
			{ x => x.InitialStockHint, product.Stock ?? 0 }
		};

		var options = new DialogOptions
		{
			CloseButton = true,
			MaxWidth = MaxWidth.ExtraLarge,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<ManualStockAdjustmentDialog>("Ajuste Manual de Stock", parameters, options);
		// Awaits until the dialog closes. The grid reloads only for a non-null, non-canceled
		// result, so cancelling or closing with the X leaves the grid untouched.
		var result = await dialog.Result;

		if (result != null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	/// <summary>
	/// Picks the colour of the current-stock cell. Traces: null or 0 or -3 gives Error; stock 5
	/// with minimum 5 gives Warning; stock 6 with minimum 5 gives Success; stock 3 with a null
	/// minimum gives Success, whereas RenderStockStatus shows "N/A" for that row.
	/// </summary>
	private static Color GetStockColor(decimal? stock, decimal? minimumStock)
	{
		if (stock == null || stock <= 0) return Color.Error;
		if (minimumStock != null && stock <= minimumStock) return Color.Warning;
		return Color.Success;
	}

	/// <summary>
	/// Everything the page shows is passed as the guard's ChildContent, so the guard decides
	/// whether RenderPage output appears for the "ERP_INV_MOV_LOG" permission.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PermissionGuard>(0);
		builder.AddComponentParameter(1, "Permission", "ERP_INV_MOV_LOG");
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)RenderPage);
		builder.CloseComponent();
	}

	/// <summary>
	/// Sequence numbers are scoped to each builder, so every nested RenderFragment restarts at 0.
	/// Each number must stay tied to one fixed source position for diffing to work.
	/// </summary>
	private void RenderPage(RenderTreeBuilder builder)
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
		builder.AddComponentParameter(9, "Icon", StockIcon);
		builder.AddComponentParameter(10, "Size", Size.Large);
		builder.CloseComponent();
		builder.AddContent(11, "Control de Stock");
		builder.CloseElement();
		builder.OpenElement(12, "p");
		builder.AddAttribute(13, "class", "header-subtitle");
		builder.AddContent(14, "Gestión y administración de Control de Stock en el sistema.");
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(15, "div");
		builder.AddAttribute(16, "class", "header-actions");
		builder.OpenComponent<ScreenHelpButton>(17);
		builder.AddComponentParameter(18, "Topic", "inventario/stock");
		builder.AddComponentParameter(19, "Title", "Control de Stock");
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();

		builder.OpenElement(20, "div");
		builder.AddAttribute(21, "class", "app-grid-wrapper shadow-lg");
		builder.OpenComponent<MudDataGrid<ProductItem>>(22);
		// With ServerData set, the grid owns paging and sorting and calls ServerReload for each
		// change and for every ReloadServerData call.
		builder.AddComponentParameter(23, "ServerData", new Func<GridState<ProductItem>, CancellationToken, Task<GridData<ProductItem>>>(ServerReload));
		builder.AddComponentParameter(24, "Filterable", false);
		// Multiple lets the user sort by several columns at once; the resulting sort definitions
		// reach the request through MapState.
		builder.AddComponentParameter(25, "SortMode", SortMode.Multiple);
		builder.AddComponentParameter(26, "Class", "app-premium-grid flex-grow-1");
		builder.AddComponentParameter(27, "FixedHeader", true);
		builder.AddComponentParameter(28, "Height", "100%");
		builder.AddComponentParameter(29, "Hover", true);
		builder.AddComponentParameter(30, "Striped", true);
		builder.AddComponentParameter(31, "Dense", true);
		builder.AddComponentParameter(32, "Outlined", false);
		builder.AddComponentParameter(33, "Elevation", 0);
		builder.AddComponentParameter(34, "ToolBarContent", (RenderFragment)RenderToolBar);
		builder.AddComponentParameter(35, "Columns", (RenderFragment)RenderColumns);
		builder.AddComponentParameter(36, "PagerContent", (RenderFragment)RenderPager);
		// The grid instance is captured here and used by every reload handler.
		builder.AddComponentReferenceCapture(37, value => _dataGrid = (MudDataGrid<ProductItem>)value);
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}

	private void RenderToolBar(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddComponentParameter(1, "Spacing", 2);
		builder.AddComponentParameter(2, "Class", "mud-width-full");
		builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderFilters);
		builder.CloseComponent();
	}

	/// <summary>
	/// Lays out five responsive cells: text search, category, brand, stock filter and the two
	/// buttons. Each input gets its current field value plus a Changed callback, which gives
	/// two-way binding by hand.
	/// </summary>
	private void RenderFilters(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddComponentParameter(1, "xs", 12);
		builder.AddComponentParameter(2, "sm", 6);
		builder.AddComponentParameter(3, "md", 3);
		builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<SyrilixProductSearchFilter>(0);
			// Created with this as receiver so the component re-renders after the callback runs.
			item.AddComponentParameter(1, "OnSearch", EventCallback.Factory.Create(this, OnSearchAsync));
			item.AddComponentParameter(2, "SearchTerm", _searchTerm);
			// Only stores the text; no reload happens until OnSearch or the Buscar button fires.
			item.AddComponentParameter(3, "SearchTermChanged", EventCallback.Factory.Create<string?>(this, value => _searchTerm = value));
			item.AddComponentParameter(4, "IncludeBarcode", _includeBarcode);
			item.AddComponentParameter(5, "IncludeBarcodeChanged", EventCallback.Factory.Create<bool>(this, value => _includeBarcode = value));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(5);
		builder.AddComponentParameter(6, "xs", 12);
		builder.AddComponentParameter(7, "sm", 6);
		builder.AddComponentParameter(8, "md", 2);
		builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<CategoryAutocomplete>(0);
			item.AddComponentParameter(1, "SelectedCategoryId", _selectedCategoryId);
			// Category changes go through OnCategoryChanged, which reloads immediately, unlike the
			// text search.
			item.AddComponentParameter(2, "SelectedCategoryIdChanged", EventCallback.Factory.Create<Guid?>(this, OnCategoryChanged));
			item.AddComponentParameter(3, "Label", "Categoría");
			item.AddComponentParameter(4, "Variant", Variant.Outlined);
			item.AddComponentParameter(5, "Dense", true);
			item.AddComponentParameter(6, "Clearable", true);
			item.AddComponentParameter(7, "Margin", Margin.Dense);
			item.AddComponentParameter(8, "OnlyActive", true);
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(10);
		builder.AddComponentParameter(11, "xs", 12);
		builder.AddComponentParameter(12, "sm", 6);
		builder.AddComponentParameter(13, "md", 2);
		builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MarkAutocomplete>(0);
			item.AddComponentParameter(1, "SelectedMarkId", _selectedMarkId);
			item.AddComponentParameter(2, "SelectedMarkIdChanged", EventCallback.Factory.Create<Guid?>(this, OnMarkChanged));
			item.AddComponentParameter(3, "Label", "Marca");
			item.AddComponentParameter(4, "Variant", Variant.Outlined);
			item.AddComponentParameter(5, "Dense", true);
			item.AddComponentParameter(6, "Clearable", true);
			item.AddComponentParameter(7, "Margin", Margin.Dense);
			item.AddComponentParameter(8, "OnlyActive", true);
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(15);
		builder.AddComponentParameter(16, "xs", 12);
		builder.AddComponentParameter(17, "sm", 6);
		builder.AddComponentParameter(18, "md", 2);
		builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudSelect<string>>(0);
			item.AddComponentParameter(1, "Label", "Filtro de Stock");
			item.AddComponentParameter(2, "Value", _stockFilter);
			item.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string?>(this, OnStockFilterChanged));
			item.AddComponentParameter(4, "Clearable", true);
			item.AddComponentParameter(5, "Variant", Variant.Outlined);
			item.AddComponentParameter(6, "Dense", true);
			item.AddComponentParameter(7, "Margin", Margin.Dense);
			item.AddComponentParameter(8, "AnchorOrigin", Origin.BottomCenter);
			item.AddComponentParameter(9, "ChildContent", (RenderFragment)(options =>
			{
				// Each option gets its own region number because RenderStockFilterOption reuses
				// sequence numbers 0 to 2 internally.
				RenderStockFilterOption(options, 0, "negative", "Stock Negativo");
				RenderStockFilterOption(options, 1, "out", "Sin Stock");
				RenderStockFilterOption(options, 2, "low", "Bajo Stock");
				RenderStockFilterOption(options, 3, "ok", "Stock OK");
			}));
			item.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudItem>(20);
		builder.AddComponentParameter(21, "xs", 12);
		builder.AddComponentParameter(22, "md", 3);
		builder.AddComponentParameter(23, "Class", "d-flex justify-end gap-2 align-center");
		builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudButton>(0);
			item.AddComponentParameter(1, "Variant", Variant.Text);
			item.AddComponentParameter(2, "Color", Color.Default);
			item.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClearFiltersAsync));
			item.AddComponentParameter(4, "Size", Size.Small);
			item.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Limpiar Filtros")));
			item.CloseComponent();

			item.OpenComponent<MudButton>(6);
			item.AddComponentParameter(7, "Variant", Variant.Filled);
			item.AddComponentParameter(8, "Color", Color.Primary);
			item.AddComponentParameter(9, "StartIcon", SearchIcon);
			item.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSearchAsync));
			item.AddComponentParameter(11, "Size", Size.Small);
			item.AddComponentParameter(12, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Buscar")));
			item.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// The region isolates the fixed inner sequence numbers, so several calls on the same builder
	/// don't collide; callers must pass distinct region numbers.
	/// </summary>
	private static void RenderStockFilterOption(RenderTreeBuilder builder, int region, string value, string text)
	{
		builder.OpenRegion(region);
		builder.OpenComponent<MudSelectItem<string>>(0);
		builder.AddComponentParameter(1, "Value", value);
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private void RenderColumns(RenderTreeBuilder builder)
	{
		builder.OpenComponent<PropertyColumn<ProductItem, string>>(0);
		// The Name column starts sorted ascending. Its cell shows the name in bold over a caption
		// of the code and, when present, the unit.
		builder.AddComponentParameter(1, "Property", (Expression<Func<ProductItem, string>>)(x => x.Name));
		builder.AddComponentParameter(2, "Title", "Nombre");
		builder.AddComponentParameter(3, "Sortable", true);
		builder.AddComponentParameter(4, "InitialDirection", SortDirection.Ascending);
		builder.AddComponentParameter(5, "CellTemplate", (RenderFragment<CellContext<ProductItem>>)(context => cell =>
		{
			cell.OpenComponent<MudStack>(0);
			cell.AddComponentParameter(1, "Spacing", 0);
			cell.AddComponentParameter(2, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudText>(0);
				stack.AddComponentParameter(1, "Typo", Typo.body2);
				stack.AddComponentParameter(2, "Class", "fw-bold");
				stack.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.Item.Name)));
				stack.CloseComponent();

				stack.OpenComponent<MudText>(4);
				stack.AddComponentParameter(5, "Typo", Typo.caption);
				stack.AddComponentParameter(6, "Color", Color.Secondary);
				stack.AddComponentParameter(7, "ChildContent", (RenderFragment)(text =>
				{
					text.AddContent(0, "Cód: ");
					text.AddContent(1, context.Item.ProductCode);
					text.AddContent(2, " ");
					// The bullet and unit appear only for a non-blank unit name; otherwise an
					// empty string is added, so a row reads "Cód: <code> ".
					text.AddContent(3, !string.IsNullOrWhiteSpace(context.Item.UnitName) ? "• " + context.Item.UnitName : "");
				}));
				stack.CloseComponent();
			}));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<ProductItem, string>>(6);
		builder.AddComponentParameter(7, "Property", (Expression<Func<ProductItem, string>>)(x => x.MarkName));
		builder.AddComponentParameter(8, "Title", "Marca");
		builder.AddComponentParameter(9, "Sortable", true);
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<ProductItem, decimal?>>(10);
		builder.AddComponentParameter(11, "Property", (Expression<Func<ProductItem, decimal?>>)(x => x.Stock));
		builder.AddComponentParameter(12, "Title", "Stock Actual");
		builder.AddComponentParameter(13, "Sortable", true);
		builder.AddComponentParameter(14, "HeaderStyle", "text-align: right; justify-content: right;");
		builder.AddComponentParameter(15, "CellTemplate", (RenderFragment<CellContext<ProductItem>>)(context => cell =>
		{
			cell.OpenComponent<MudText>(0);
			// Colour comes from GetStockColor using both stock and minimum for that row.
			cell.AddComponentParameter(1, "Color", GetStockColor(context.Item.Stock, context.Item.MinimumStock));
			cell.AddComponentParameter(2, "Class", "fw-bold");
			cell.AddComponentParameter(3, "Align", Align.End);
			// A null stock is displayed as 0 in the unit's format, though GetStockColor still
			// receives the null.
			cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, UnitHelper.FormatQuantity(context.Item.Stock ?? 0, context.Item.UnitName))));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<ProductItem, decimal?>>(16);
		builder.AddComponentParameter(17, "Property", (Expression<Func<ProductItem, decimal?>>)(x => x.MinimumStock));
		builder.AddComponentParameter(18, "Title", "Stock Mínimo");
		builder.AddComponentParameter(19, "Sortable", true);
		builder.AddComponentParameter(20, "HeaderStyle", "text-align: right; justify-content: right;");
		builder.AddComponentParameter(21, "CellTemplate", (RenderFragment<CellContext<ProductItem>>)(context => cell =>
		{
			cell.OpenComponent<MudText>(0);
			cell.AddComponentParameter(1, "Align", Align.End);
			cell.AddComponentParameter(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, UnitHelper.FormatQuantity(context.Item.MinimumStock ?? 0, context.Item.UnitName))));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<ProductItem, bool>>(22);
		// The column sorts by Active, but its cell shows the stock status chip from
		// RenderStockStatus, so sorting this column orders rows by Active rather than by the
		// status shown.
		builder.AddComponentParameter(23, "Property", (Expression<Func<ProductItem, bool>>)(x => x.Active));
		builder.AddComponentParameter(24, "Title", "Estado");
		builder.AddComponentParameter(25, "Sortable", true);
		builder.AddComponentParameter(26, "CellTemplate", (RenderFragment<CellContext<ProductItem>>)(context => cell => RenderStockStatus(cell, context.Item)));
		builder.CloseComponent();

		builder.OpenComponent<PropertyColumn<ProductItem, decimal>>(27);
		builder.AddComponentParameter(28, "Property", (Expression<Func<ProductItem, decimal>>)(x => x.Price));
		builder.AddComponentParameter(29, "Title", "Precio");
		// "C" formats the price as currency using the current culture.
		builder.AddComponentParameter(30, "Format", "C");
		builder.AddComponentParameter(31, "Sortable", true);
		builder.AddComponentParameter(32, "HeaderStyle", "text-align: right; justify-content: right;");
		builder.CloseComponent();

		builder.OpenComponent<TemplateColumn<ProductItem>>(33);
		builder.AddComponentParameter(34, "Title", "Acciones");
		builder.AddComponentParameter(35, "Sortable", false);
		builder.AddComponentParameter(36, "CellStyle", "text-align: center");
		builder.AddComponentParameter(37, "CellTemplate", (RenderFragment<CellContext<ProductItem>>)(context => cell =>
		{
			// The adjustment button renders only if the guard grants Edit access on
			// "ERP_INV_ADJUSTMENT", with ShowMessage set to false.
			cell.OpenComponent<PermissionGuard>(0);
			cell.AddComponentParameter(1, "Permission", "ERP_INV_ADJUSTMENT");
			cell.AddComponentParameter(2, "Access", PermissionAction.Edit);
			cell.AddComponentParameter(3, "ShowMessage", false);
			cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(guard =>
			{
				guard.OpenComponent<MudTooltip>(0);
				guard.AddComponentParameter(1, "Text", "Ajuste Manual");
				guard.AddComponentParameter(2, "ChildContent", (RenderFragment)(tooltip =>
				{
					tooltip.OpenComponent<MudIconButton>(0);
					tooltip.AddComponentParameter(1, "Icon", AdjustmentIcon);
					tooltip.AddComponentParameter(2, "Color", Color.Info);
					tooltip.AddComponentParameter(3, "Size", Size.Small);
					tooltip.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenAdjustmentDialog(context.Item)));
					tooltip.CloseComponent();
				}));
				guard.CloseComponent();
			}));
			cell.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// A status is computed only when both stock and minimum are present. Traces: -2 gives a filled
	/// red "Stock Negativo"; 0 gives "Sin Stock"; 3 with minimum 5 gives "Stock Bajo"; 5 with
	/// minimum 5 gives "Stock Bajo"; 6 gives "Stock OK". Either value null gives "N/A".
	/// </summary>
	private static void RenderStockStatus(RenderTreeBuilder builder, ProductItem item)
	{
		if (item.Stock.HasValue && item.MinimumStock.HasValue)
		{
			if (item.Stock.Value < 0)
				RenderStatusChip(builder, "Stock Negativo", Color.Error, Variant.Filled);
			else if (item.Stock.Value == 0)
				RenderStatusChip(builder, "Sin Stock", Color.Error);
			else if (item.Stock.Value <= item.MinimumStock.Value)
				RenderStatusChip(builder, "Stock Bajo", Color.Warning);
			else
				RenderStatusChip(builder, "Stock OK", Color.Success);
		}
		else
		{
			// Passing a null cssClass makes RenderStatusChip add no Class parameter for the N/A
			// chip.
			RenderStatusChip(builder, "N/A", Color.Default, cssClass: null);
		}
	}

	/// <summary>
	/// Optional parameters are added only when supplied, and each keeps a fixed sequence number
	/// whether or not it is emitted, so the numbering stays stable across renders. The default
	/// cssClass applies unless the caller passes null explicitly.
	/// </summary>
	private static void RenderStatusChip(RenderTreeBuilder builder, string text, Color color, Variant? variant = null, string? cssClass = "syrilix-chip-text")
	{
		builder.OpenComponent<MudChip<string>>(0);
		builder.AddComponentParameter(1, "Size", Size.Small);
		builder.AddComponentParameter(2, "Color", color);
		if (variant != null)
			builder.AddComponentParameter(3, "Variant", variant.Value);
		if (cssClass != null)
			builder.AddComponentParameter(4, "Class", cssClass);
		builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
	}

	/// <summary>
	/// Renders MudBlazor's standard pager with no parameters. It drives the page number and page
	/// size that reach ServerReload through the grid state.
	/// </summary>
	private static void RenderPager(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDataGridPager<ProductItem>>(0);
		builder.CloseComponent();
	}
}
