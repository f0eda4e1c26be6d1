/*
 * Runs a product search dialog. The user types a term, DoSearch asks IProductService for up to 50
 * matches ordered by name, and the matches appear in a sortable MudTable where the user picks a
 * row. The search term, result list, loading flag and selected row are inherited from
 * SearchDialogBase, and the render methods read them on every render. DoSearch therefore calls
 * StateHasChanged before and after the request, so the table shows its loading state and then the
 * results. The markup is built by hand with RenderTreeBuilder across several fragment methods.
 * When nothing is found, a button opens ProductFormDialog, and a newly created product is loaded
 * and returned as this dialog's result.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared.Dialogs;

public class ProductSearchDialog : SearchDialogBase<ProductItem>
{
	/// <summary>
	/// Filled by dependency injection before the component's lifecycle methods run; the default!
	/// initializer only silences nullable warnings and is never read.
	/// </summary>
	[Inject] private IProductService ProductService { get; set; } = default!;
	[Inject] private IDialogService DialogService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	/// <summary>
	/// Returns at once for a null, empty or whitespace term, so no request is sent and the current
	/// Items stay as they are.
	/// </summary>
	protected override async Task DoSearch()
	{
		if (string.IsNullOrWhiteSpace(SearchTerm))
			return;

		// The first StateHasChanged re-renders now, before the await, so the table's Loading
		// parameter turns on while the request is in flight.
		IsLoading = true;
		StateHasChanged();

		// The same text goes into both Term and Name, so the service can match it either way.
		// PageSize caps one request at 50 items, which also caps the count shown in the footer.
		var response = await ProductService.SearchProductsAsync(new SearchProductRequest
		{
			Term = SearchTerm,
			Name = SearchTerm,
			PageSize = 50,
			OrderBy = "Name"
		});

		// On a response with a false Status, Items is left unchanged, so the previous results stay
		// on screen.
		if (response.Status)
		{
			Items = response.Data.Items.ToList();
		}

		IsLoading = false;
		StateHasChanged();
	}

	/// <summary>
	/// Opens the product form with a null ProductId to create a product. The form's result is used
	/// only if it is not canceled and its Data is a Guid. The product is then reloaded by that id
	/// and copied into a ProductItem. This search dialog closes with that item as if the user had
	/// selected it.
	/// </summary>
	private async Task CreateNewProduct()
	{
		var parameters = new DialogParameters
		{
			["ProductId"] = null
		};

		var options = new DialogOptions { MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true };
		var dialogRef = await DialogService.ShowAsync<Desk.Components.Pages.Admin.Product.ProductFormDialog>("Nuevo Producto", parameters, options);
		var result = await dialogRef.Result;

		// A canceled form, or one that returns no Guid, leaves this dialog open and unchanged.
		if (result is not null && !result.Canceled && result.Data is Guid newId)
		{
			var response = await ProductService.GetProductAsync(newId);
			if (response is not null && response.Status && response.Data is not null)
			{
				var resultItem = new ProductItem
				{
					ProductId = response.Data.ProductId,
					ProductCode = response.Data.ProductCode,
					Name = response.Data.Name,
					Iva = response.Data.Iva,
					IvaId = response.Data.IvaId,
					Price = response.Data.Price,
					CostPrice = response.Data.CostPrice,
					CategoryId = response.Data.CategoryId ?? Guid.Empty,
					Active = response.Data.Active,
					Barcode = response.Data.Barcode,
					Promotion = response.Data.Promotion,
					UnitId = response.Data.UnitId
				};

				MudDialog.Close(DialogResult.Ok(resultItem));
			}
			else
			{
				// When the reload fails, this dialog stays open and only an error snackbar is
				// shown.
				Snackbar.Add("Error al cargar el producto creado.", Severity.Error);
			}
		}
	}

	/// <summary>
	/// Sequence numbers are fixed per source location so Blazor's diff can match frames between
	/// renders. Content uses 2 to 154 and actions use 155 to 167. Any new frame needs its own
	/// number, placed in order.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
		builder.AddAttribute(155, "DialogActions", (RenderFragment)BuildDialogActions);
		builder.CloseComponent();
	}

	/// <summary>
	/// The final two CloseElement calls close first the footer div and then the outer div. The
	/// footer, with the keyboard hint and the result count, therefore sits inside the outer div,
	/// below the grid.
	/// </summary>
	private void BuildDialogContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(2, "div");
		builder.AddAttribute(3, "style", "outline: none;");

		builder.OpenComponent<MudGrid>(4);
		builder.AddComponentParameter(5, "Spacing", 1);
		builder.AddAttribute(6, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(7);
			grid.AddComponentParameter(8, "xs", 12);
			grid.AddAttribute(9, "ChildContent", (RenderFragment)BuildSearchField);
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(25);
			grid.AddComponentParameter(26, "xs", 12);
			grid.AddAttribute(27, "ChildContent", (RenderFragment)BuildResultsTable);
			grid.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenElement(137, "div");
		builder.AddAttribute(138, "class", "d-flex justify-space-between align-center mt-3");

		builder.OpenComponent<MudText>(139);
		builder.AddComponentParameter(140, "Typo", Typo.caption);
		builder.AddComponentParameter(141, "Color", Color.Default);
		builder.AddAttribute(142, "ChildContent", (RenderFragment)(hint =>
		{
			hint.OpenComponent<MudIcon>(143);
			hint.AddComponentParameter(144, "Icon", Icons.Material.Filled.Keyboard);
			hint.AddComponentParameter(145, "Size", Size.Small);
			hint.AddComponentParameter(146, "Class", "mr-1");
			hint.CloseComponent();
			// AddMarkupContent inserts these strings as raw HTML, which is why the bold tags
			// render as formatting rather than as text.
			hint.AddMarkupContent(147, " Use ");
			hint.AddMarkupContent(148, "<b>Flechas ↑ ↓</b> para navegar, ");
			hint.AddMarkupContent(149, "<b>Enter</b> para seleccionar.");
		}));
		builder.CloseComponent();

		// The count caption appears only when there are results; with an empty list the table
		// shows BuildNoRecords instead.
		if (Items.Any())
		{
			builder.OpenComponent<MudText>(150);
			builder.AddComponentParameter(151, "Typo", Typo.caption);
			builder.AddAttribute(152, "ChildContent", (RenderFragment)(text =>
			{
				text.AddContent(153, Items.Count);
				text.AddContent(154, " resultados encontrados");
			}));
			builder.CloseComponent();
		}

		builder.CloseElement();
		builder.CloseElement();
	}

	/// <summary>
	/// Immediate makes the field push its value on each keystroke. ValueChanged only stores the new
	/// value in SearchTerm and starts no search here. Keys go to the inherited HandleKeyDown, and
	/// the field's instance is captured into SearchInput.
	/// </summary>
	private void BuildSearchField(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTextField<string>>(10);
		builder.AddComponentParameter(11, "Label", "Buscar producto (Nombre / Código / SKU)");
		builder.AddComponentParameter(12, "Variant", Variant.Outlined);
		builder.AddComponentParameter(13, "Adornment", Adornment.End);
		builder.AddComponentParameter(14, "AdornmentIcon", Icons.Material.Filled.Search);
		builder.AddComponentParameter(15, "Immediate", true);
		builder.AddComponentParameter(16, "AutoFocus", true);
		builder.AddComponentParameter(17, "Class", "search-dialog-input");
		builder.AddComponentParameter(18, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, new Func<KeyboardEventArgs, Task>(HandleKeyDown)));
		builder.AddComponentParameter(19, "Placeholder", "Escriba para buscar (min. 3 caract.)...");
		builder.AddComponentParameter(20, "Margin", Margin.Dense);
		builder.AddComponentParameter(21, "Value", SearchTerm);
		builder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => SearchTerm = value)));
		builder.AddComponentReferenceCapture(23, component => SearchInput = (MudTextField<string>)component);
		builder.CloseComponent();
	}

	/// <summary>
	/// SelectedItem is bound both ways, so a row selected in the table flows back into the
	/// inherited property. The Select button and the row class function then read that property.
	/// </summary>
	private void BuildResultsTable(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTable<ProductItem>>(28);
		builder.AddComponentParameter(29, "Items", (IEnumerable<ProductItem>)Items);
		builder.AddComponentParameter(30, "Dense", true);
		builder.AddComponentParameter(31, "Hover", true);
		builder.AddComponentParameter(32, "FixedHeader", true);
		builder.AddComponentParameter(33, "Height", "400px");
		builder.AddComponentParameter(34, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<ProductItem>>(this, new Action<TableRowClickEventArgs<ProductItem>>(OnRowClick)));
		builder.AddComponentParameter(35, "RowClassFunc", new Func<ProductItem, int, string>(SelectedRowClassFunc));
		builder.AddComponentParameter(36, "Loading", IsLoading);
		builder.AddComponentParameter(37, "Class", "tabla-busqueda");
		builder.AddComponentParameter(38, "SelectedItem", SelectedItem);
		builder.AddComponentParameter(39, "SelectedItemChanged", EventCallback.Factory.Create<ProductItem>(this, new Action<ProductItem>(item => SelectedItem = item)));
		builder.AddAttribute(40, "HeaderContent", (RenderFragment)BuildHeader);
		builder.AddAttribute(68, "RowTemplate", (RenderFragment<ProductItem>)BuildRow);
		builder.AddAttribute(122, "NoRecordsContent", (RenderFragment)BuildNoRecords);
		builder.CloseComponent();
	}

	/// <summary>
	/// Each header takes six sequence numbers, from its start value to start plus 5, so the starts
	/// are 7 apart. For example, the Marca header at 48 uses 48 to 53. The last header, at 62, ends
	/// at 67, just before the row template at 68.
	/// </summary>
	private static void BuildHeader(RenderTreeBuilder builder)
	{
		AddSortableHeader(builder, 41, x => x.Name, "Producto");
		AddSortableHeader(builder, 48, x => x.MarkName, "Marca");
		// GetValueOrDefault sorts a missing stock as 0. Sorting runs in the table over the Items
		// already loaded, not on the server.
		AddSortableHeader(builder, 55, x => x.Stock.GetValueOrDefault(), "Stock");
		AddSortableHeader(builder, 62, x => x.Price, "Precio");
	}

	private static void AddSortableHeader(RenderTreeBuilder builder, int sequence, Func<ProductItem, object> sortBy, string title)
	{
		builder.OpenComponent<MudTh>(sequence);
		builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(cell =>
		{
			cell.OpenComponent<MudTableSortLabel<ProductItem>>(sequence + 2);
			cell.AddComponentParameter(sequence + 3, "SortBy", sortBy);
			cell.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(label => label.AddContent(sequence + 5, title)));
			cell.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Static because it reads only the row's item. It returns one fragment per ProductItem,
	/// closing over that item as context.
	/// </summary>
	private static RenderFragment BuildRow(ProductItem context) => builder =>
	{
		builder.OpenComponent<MudTd>(69);
		builder.AddComponentParameter(70, "DataLabel", "Producto");
		builder.AddAttribute(71, "ChildContent", (RenderFragment)(cell =>
		{
			cell.OpenElement(72, "div");
			cell.OpenElement(73, "div");
			cell.AddAttribute(74, "class", "d-flex align-center");

			cell.OpenComponent<MudText>(75);
			cell.AddComponentParameter(76, "Typo", Typo.body2);
			cell.AddComponentParameter(77, "Class", "fw-bold");
			cell.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, context.Name)));
			cell.CloseComponent();

			// The size chip is added only for a non-empty Size.
			if (!string.IsNullOrEmpty(context.Size))
			{
				cell.OpenComponent<MudChip<string>>(80);
				cell.AddComponentParameter(81, "Size", (Size?)Size.Small);
				cell.AddComponentParameter(82, "Color", (Color?)Color.Info);
				cell.AddComponentParameter(83, "Class", "ml-2");
				cell.AddAttribute(84, "ChildContent", (RenderFragment)(chip =>
				{
					chip.AddContent(85, "Talle: ");
					chip.AddContent(86, context.Size);
				}));
				cell.CloseComponent();
			}

			cell.CloseElement();

			cell.OpenComponent<MudText>(88);
			cell.AddComponentParameter(89, "Typo", Typo.caption);
			cell.AddComponentParameter(90, "Class", "mud-text-secondary");
			cell.AddAttribute(91, "ChildContent", (RenderFragment)(text =>
			{
				text.AddMarkupContent(92, "Cód: ");
				// The cast selects the AddContent(object) overload, so the code is rendered
				// through its string form.
				text.AddContent(93, (object)context.ProductCode);
			}));
			cell.CloseComponent();

			cell.CloseElement();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudTd>(95);
		builder.AddComponentParameter(96, "DataLabel", "Marca");
		builder.AddAttribute(97, "ChildContent", (RenderFragment)(cell =>
		{
			if (!string.IsNullOrWhiteSpace(context.MarkName))
			{
				cell.OpenComponent<MudChip<string>>(98);
				cell.AddComponentParameter(99, "Size", (Size?)Size.Small);
				cell.AddComponentParameter(100, "Variant", (Variant?)Variant.Outlined);
				cell.AddAttribute(101, "ChildContent", (RenderFragment)(chip => chip.AddContent(102, context.MarkName)));
				cell.CloseComponent();
			}
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudTd>(104);
		builder.AddComponentParameter(105, "DataLabel", "Stock");
		builder.AddAttribute(106, "ChildContent", (RenderFragment)(cell =>
		{
			cell.OpenComponent<MudChip<string>>(107);
			cell.AddComponentParameter(108, "Size", (Size?)Size.Small);
			// A null Stock compares as not greater than zero, so null, zero and negative stock all
			// get the error color.
			cell.AddComponentParameter(109, "Color", (Color?)(context.Stock > 0 ? Color.Success : Color.Error));
			cell.AddAttribute(110, "ChildContent", (RenderFragment)(chip =>
				chip.AddContent(111, context.Stock.HasValue ? UnitHelper.FormatQuantity(context.Stock.Value, context.UnitName) : "0")));
			cell.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudTd>(113);
		builder.AddComponentParameter(114, "DataLabel", "Precio");
		builder.AddComponentParameter(115, "Class", "text-right");
		builder.AddAttribute(116, "ChildContent", (RenderFragment)(cell =>
		{
			cell.OpenComponent<MudText>(117);
			cell.AddComponentParameter(118, "Color", Color.Primary);
			cell.AddAttribute(119, "ChildContent", (RenderFragment)(text =>
			{
				text.OpenElement(120, "b");
				// C2 formats with the current culture's currency and two decimals. For example,
				// 1234.5 under en-US renders as $1,234.50.
				text.AddContent(121, context.Price.ToString("C2"));
				text.CloseElement();
			}));
			cell.CloseComponent();
		}));
		builder.CloseComponent();
	};

	/// <summary>
	/// Shown by the table when Items is empty. Its button is the only entry point here to
	/// CreateNewProduct.
	/// </summary>
	private void BuildNoRecords(RenderTreeBuilder builder)
	{
		builder.OpenElement(123, "div");
		builder.AddAttribute(124, "class", "d-flex flex-column align-center gap-2 pa-4");

		builder.OpenComponent<MudText>(125);
		builder.AddAttribute(126, "ChildContent", (RenderFragment)(text => text.AddContent(127, "No se encontraron productos")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(129);
		builder.AddComponentParameter(130, "StartIcon", Icons.Material.Filled.Add);
		builder.AddComponentParameter(131, "Color", Color.Primary);
		builder.AddComponentParameter(132, "Variant", Variant.Filled);
		builder.AddComponentParameter(133, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(CreateNewProduct)));
		builder.AddAttribute(134, "ChildContent", (RenderFragment)(button => button.AddContent(135, "Crear Producto")));
		builder.CloseComponent();

		builder.CloseElement();
	}

	private void BuildDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(156);
		builder.AddComponentParameter(157, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(Cancel)));
		builder.AddAttribute(158, "ChildContent", (RenderFragment)(button => button.AddContent(159, "Cancelar (Esc)")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(161);
		builder.AddComponentParameter(162, "Color", Color.Primary);
		builder.AddComponentParameter(163, "Variant", Variant.Filled);
		builder.AddComponentParameter(164, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(SubmitSelected)));
		// Select stays disabled until a row has been selected, so SubmitSelected is only reachable
		// by this button with a selection set.
		builder.AddComponentParameter(165, "Disabled", SelectedItem == null);
		builder.AddAttribute(166, "ChildContent", (RenderFragment)(button => button.AddContent(167, "Seleccionar")));
		builder.CloseComponent();
	}
}
