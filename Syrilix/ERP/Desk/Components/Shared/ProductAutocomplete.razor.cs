using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared.Dialogs;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Autocomplete component for selecting products with search by name, barcode, or product code.
/// </summary>
public class ProductAutocomplete : ComponentBase
{
	private const string SearchIconSvg = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

	private const string BarcodeIconSvg = "<rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M9.5,6.5v3h-3v-3H9.5 M11,5H5v6h6V5L11,5z M9.5,14.5v3h-3v-3H9.5 M11,13H5v6h6V13L11,13z M17.5,6.5v3h-3v-3H17.5 M19,5h-6v6 h6V5L19,5z M13,13h1.5v1.5H13V13z M14.5,14.5H16V16h-1.5V14.5z M16,13h1.5v1.5H16V13z M13,16h1.5v1.5H13V16z M14.5,17.5H16V19h-1.5 V17.5z M16,16h1.5v1.5H16V16z M17.5,14.5H19V16h-1.5V14.5z M17.5,17.5H19V19h-1.5V17.5z M22,7h-2V4h-3V2h5V7z M22,22v-5h-2v3h-3v2 H22z M2,22h5v-2H4v-3H2V22z M2,2v5h2V4h3V2H2z\"/>";

	/// <summary>
	/// Gets or sets the selected product ID (two-way bindable).
	/// </summary>
	[Parameter]
	public Guid? SelectedProductId { get; set; }

	/// <summary>
	/// Event callback when the selected product ID changes.
	/// </summary>
	[Parameter]
	public EventCallback<Guid?> SelectedProductIdChanged { get; set; }

	/// <summary>
	/// Event callback when a product is selected from the autocomplete.
	/// </summary>
	[Parameter]
	public EventCallback<Guid?> OnProductSelected { get; set; }

	/// <summary>
	/// The label for the autocomplete field.
	/// </summary>
	[Parameter]
	public string Label { get; set; } = "Producto";

	/// <summary>
	/// The calculated placeholder shown when no custom placeholder is specified.
	/// Dynamically adapts to whether barcode search is activated or not.
	/// </summary>
	private string EffectivePlaceholder =>
		!string.IsNullOrWhiteSpace(Placeholder)
			? Placeholder
			: (IncludeBarcode
				? "SKU, nombre o cód. barras (F4)..."
				: "SKU o nombre (ej. 820 / F4)...");

	/// <summary>
	/// The calculated tooltip text for the barcode toggle button.
	/// Dynamically updates based on current state.
	/// </summary>
	private string BarcodeTooltipText =>
		IncludeBarcode
			? "Búsqueda por Código de Barras ACTIVADA (SKU + Nombre + Cód. Barras). Clic para buscar solo por SKU y Nombre."
			: "Buscando solo por SKU y Nombre (evita coincidencias parciales con códigos de barras). Clic para incluir Cód. Barras.";

	/// <summary>
	/// The variant for the text field.
	/// </summary>
	[Parameter]
	public Variant Variant { get; set; } = Variant.Outlined;

	/// <summary>
	/// The margin for the input field.
	/// </summary>
	[Parameter]
	public Margin Margin { get; set; }

	/// <summary>
	/// Whether the field is dense.
	/// </summary>
	[Parameter]
	public bool Dense { get; set; }

	/// <summary>
	/// Whether a product must be selected.
	/// </summary>
	[Parameter]
	public bool Required { get; set; }

	/// <summary>
	/// The error message when required validation fails.
	/// </summary>
	[Parameter]
	public string RequiredError { get; set; } = "El producto es requerido";

	/// <summary>
	/// Whether the field is disabled.
	/// </summary>
	[Parameter]
	public bool Disabled { get; set; }

	/// <summary>
	/// Whether to show a clear button.
	/// </summary>
	[Parameter]
	public bool Clearable { get; set; }

	/// <summary>
	/// Gets or sets whether the search should include the product's barcode (InternalBarcode).
	/// When true, the search uses the `term` parameter which includes SKU, Name, and InternalBarcode.
	/// When false, the search uses `name` parameter which only searches by SKU and Name.
	/// This UI component manages this filter state. When changed by the user, the state persists
	/// even after selecting a product, allowing them to keep barcode search active for subsequent searches.
	/// </summary>
	[Parameter]
	public bool IncludeBarcode { get; set; }

	/// <summary>
	/// Event callback when the IncludeBarcode state changes.
	/// </summary>
	[Parameter]
	public EventCallback<bool> IncludeBarcodeChanged { get; set; }

	/// <summary>
	/// Optional list of product type codes to filter the search results (e.g., ["MP", "PR"] for materia prima and producto terminado).
	/// If not specified, all product types are searched.
	/// </summary>
	[Parameter]
	public IEnumerable<string>? ProductTypeCodes { get; set; }

	/// <summary>
	/// The placeholder text for the text field.
	/// If not specified, a default placeholder is shown adapting to the barcode search state.
	/// </summary>
	[Parameter]
	public string? Placeholder { get; set; }

	/// <summary>
	/// The CSS style for the component.
	/// </summary>
	[Parameter]
	public string Style { get; set; } = "";

	/// <summary>
	/// The CSS class for the component.
	/// </summary>
	[Parameter]
	public string Class { get; set; } = "";

	/// <summary>
	/// Unmatched values to be passed to the inner MudAutocomplete.
	/// </summary>
	[Parameter(CaptureUnmatchedValues = true)]
	public Dictionary<string, object>? UserAttributes { get; set; } = new(StringComparer.Ordinal);

	/// <summary>
	/// Only search for active products.
	/// </summary>
	[Parameter]
	public bool OnlyActive { get; set; } = true;

	/// <summary>
	/// Whether to show the barcode toggle button.
	/// </summary>
	[Parameter]
	public bool ShowBarcodeToggle { get; set; } = true;

	[Inject]
	private IProductService ProductService { get; set; } = default!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = default!;

	[Inject]
	private IDialogService DialogService { get; set; } = default!;

	private MudAutocomplete<LookupItemDTO>? _autocomplete;
	/// <summary>
	/// An id missing from this cache renders as an empty field until LoadProductAsync fills it.
	/// </summary>
	private readonly Dictionary<Guid, LookupItemDTO> _productCache = [];
	/// <summary>
	/// This holds the id seen at the last parameter set or selection, and is compared in
	/// OnParametersSetAsync.
	/// </summary>
	private Guid? _lastSelectedProductId;
	private string _currentSearchText = string.Empty;
	private bool _isOpeningDialog;

	/// <summary>
	/// Gets the currently selected product based on SelectedProductId.
	/// </summary>
	private LookupItemDTO? SelectedProduct => SelectedProductId.HasValue
		? _productCache.GetValueOrDefault(SelectedProductId.Value)
		: null;

	/// <summary>
	/// Always preserve the exact raw user input. NEVER modify or append suffixes to search text
	/// to prevent cursor jumps and feedback loops when user types numbers (e.g. 820).
	/// </summary>
	private void OnTextChanged(string? text)
	{
		_currentSearchText = text ?? string.Empty;
	}

	/// <summary>
	/// Toggles the barcode search, notifies the parent and returns focus to the autocomplete input.
	/// </summary>
	private async Task ToggleIncludeBarcodeAsync()
	{
		// The parameter is changed locally; the parent's next render overwrites it unless it binds
		// IncludeBarcodeChanged.
		IncludeBarcode = !IncludeBarcode;

		// Invoke parent event callback to persist state
		if (IncludeBarcodeChanged.HasDelegate)
		{
			await IncludeBarcodeChanged.InvokeAsync(IncludeBarcode);
		}

		// Immediately focus back on the autocomplete input so the user can continue typing
		if (_autocomplete is not null)
		{
			await _autocomplete.FocusAsync();
		}
	}

	/// <summary>
	/// Handles keyboard events on the wrapper and opens the advanced search dialog on F4.
	/// </summary>
	private async Task HandleKeyDownAsync(KeyboardEventArgs e)
	{
		// F4 is ignored while disabled or while the dialog is already opening.
		if (Disabled || _isOpeningDialog)
		{
			return;
		}

		if (e.Key == "F4")
		{
			await OpenSearchDialog();
		}
	}

	private async Task<IEnumerable<LookupItemDTO>> SearchProducts(string value, CancellationToken cancellationToken)
	{
		// The searched term is stored here as well as in OnTextChanged, so F4 opens the dialog
		// with the term that was actually searched.
		_currentSearchText = value ?? string.Empty;

		// Blank or whitespace input never reaches the service; MinCharacters 1 still lets a lone
		// space through to here.
		if (string.IsNullOrWhiteSpace(value) || cancellationToken.IsCancellationRequested)
		{
			return [];
		}

		try
		{
			// Clean the search term.
			var searchTerm = value.Trim();

			// When IncludeBarcode is true: use `term` parameter which searches SKU, Name, AND InternalBarcode
			// When IncludeBarcode is false: use `name` parameter which only searches SKU and Name (no barcode)
			// Additionally, filter by product types if specified
			var request = new SearchProductRequest
			{
				Term = searchTerm,       // Always sent for fallback/other uses, but backend will respect Name if set
				Name = searchTerm,       // When IncludeBarcode is false, this takes priority and excludes InternalBarcode
				IncludeBarcode = IncludeBarcode,  // Tells backend which field to search
				Active = OnlyActive ? true : null,  // Filter by active status if OnlyActive is true
				ProductTypeCodes = ProductTypeCodes?.ToList() ?? new List<string>(),  // Filter by product types (empty list = no filter)
				PageSize = 50,
				PageIndex = 1
			};

			// The service call gets no token, so a newer keystroke cannot abort the request
			// itself. WaitAsync only stops waiting for it by throwing OperationCanceledException,
			// and the catch below turns that into an empty result.
			var response = await ProductService.GetProductLookupAsync(request, CancellationToken.None)
				.WaitAsync(cancellationToken);

			if (response is not null && response.Status && response.Data is not null)
			{
				// Cache the products for later use
				foreach (var product in response.Data)
				{
					// Results are cached by id because SelectedProduct resolves the bound value
					// only through this cache.
					_productCache[product.AsGuid()] = product;
				}
				return response.Data;
			}
			else if (!cancellationToken.IsCancellationRequested && response.Error is not null)
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}

			return [];
		}
		catch (OperationCanceledException)
		{
			// Search was canceled due to newer search starting - this is normal behavior
			return [];
		}
		catch (Exception e)
		{
			// Don't show snackbar for canceled operations
			if (!cancellationToken.IsCancellationRequested)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, e.Message);
			}
			return [];
		}
	}

	private async Task OnValueChanged(LookupItemDTO? product)
	{
		if (product is not null)
		{
			var productId = product.AsGuid();
			// The id is set locally before notifying the parent, so SelectedProduct resolves at
			// the next render even when the parent does not bind the id back.
			SelectedProductId = productId;
			_lastSelectedProductId = productId;
			// Cache the product in case value comes back later
			_productCache[productId] = product;
			// The text is set to the shown name so OpenSearchDialog can tell the text is untouched
			// and open without a prefilled term.
			_currentSearchText = product.Name;

			await SelectedProductIdChanged.InvokeAsync(productId);
			if (OnProductSelected.HasDelegate)
				await OnProductSelected.InvokeAsync(productId);
		}
		else
		{
			SelectedProductId = null;
			_lastSelectedProductId = null;
			_currentSearchText = string.Empty;
			await SelectedProductIdChanged.InvokeAsync(null);
			if (OnProductSelected.HasDelegate)
				await OnProductSelected.InvokeAsync(null);
		}
	}

	/// <summary>
	/// Opens the advanced product search dialog.
	/// Preserves the current search text in the dialog if it differs from the selected product.
	/// </summary>
	private async Task OpenSearchDialog()
	{
		if (Disabled || _isOpeningDialog)
		{
			return;
		}

		// This flag blocks a second dialog from F4 or the adornment while the first is still
		// awaited. It is reset in finally so a failed dialog does not lock the field.
		_isOpeningDialog = true;
		try
		{
			// If a product is selected and the text is unchanged, open the dialog without an initial term;
			// otherwise pass the typed search text so the dialog opens with the user's query.
			var initialTerm = SelectedProduct is not null && string.Equals(_currentSearchText, SelectedProduct.Name, StringComparison.Ordinal)
				? string.Empty
				: _currentSearchText.Trim();

			var parameters = new DialogParameters();
			// InitialSearchTerm is only passed when it is non-blank, so the dialog keeps its own
			// default otherwise.
			if (!string.IsNullOrWhiteSpace(initialTerm))
			{
				parameters["InitialSearchTerm"] = initialTerm;
			}

			var options = new DialogOptions
			{
				MaxWidth = MaxWidth.ExtraExtraLarge,
				FullWidth = true,
				CloseOnEscapeKey = true
			};
			var dialog = await DialogService.ShowAsync<ProductSearchDialog>("Buscar Producto", parameters, options);
			var result = await dialog.Result;

			// Only a ProductItem result selects anything; a cancel or any other data type leaves
			// the current selection as it is.
			if (result is not null && !result.Canceled && result.Data is ProductItem productItem)
			{
				// Create LookupItemDTO from ProductItem for caching and display
				var productLookup = new LookupItemDTO
				{
					Id = productItem.ProductId,
					Name = FormatDisplayName(productItem.ProductCode, productItem.Name, productItem.Size, productItem.Color)
				};

				// Routing the dialog pick through OnValueChanged gives it the same caching, text
				// and callbacks as a pick from the list.
				await OnValueChanged(productLookup);
			}
		}
		finally
		{
			_isOpeningDialog = false;
		}
	}

	private async Task LoadProductAsync(Guid productId)
	{
		try
		{
			// Failures are swallowed and the id stays uncached, so the field shows empty, and the
			// next parameter set tries the load again.
			var response = await ProductService.GetProductAsync(productId, CancellationToken.None);
			if (response is not null && response.Status && response.Data is not null)
			{
				var product = new LookupItemDTO
				{
					Id = response.Data.ProductId,
					Name = FormatDisplayName(response.Data.ProductCode, response.Data.Name, response.Data.Size, response.Data.Color)
				};
				_productCache[productId] = product;
				// This re-render lets Value pick up the newly cached item.
				StateHasChanged();
			}
		}
		catch
		{
			// Silently ignore load failures
		}
	}

	/// <summary>
	/// Formats the display name with size and color if available.
	/// Format: [SKU] Name (Talle: XXX, Color: YYY) if both size and color are available.
	/// </summary>
	private static string FormatDisplayName(int code, string name, string? size, string? color)
	{
		// Whitespace-only size or color counts as missing. For example, code 820, name "Remera",
		// size "M" and color null give "[820] Remera (Talle: M)".
		var hasSize = !string.IsNullOrWhiteSpace(size);
		var hasColor = !string.IsNullOrWhiteSpace(color);

		if (hasSize && hasColor)
		{
			return $"[{code}] {name} (Talle: {size}, Color: {color})";
		}

		if (hasSize)
		{
			return $"[{code}] {name} (Talle: {size})";
		}

		if (hasColor)
		{
			return $"[{code}] {name} (Color: {color})";
		}

		// If neither size nor color are available, just show SKU and name
		return $"[{code}] {name}";
	}

	/// <summary>
	/// Focuses the autocomplete.
	/// </summary>
	public async Task FocusAsync()
	{
		if (_autocomplete is not null)
		{
			await _autocomplete.FocusAsync();
		}
	}

	/// <summary>
	/// Clears the selection.
	/// </summary>
	public async Task ClearAsync()
	{
		// These fields are reset before the inner clear, so state is already empty when the
		// autocomplete re-renders.
		_currentSearchText = string.Empty;
		_lastSelectedProductId = null;
		SelectedProductId = null;
		if (_autocomplete is not null)
		{
			await _autocomplete.ClearAsync();
		}
	}


	/// <summary>
	/// _lastSelectedProductId tells "the parent cleared the selection" apart from "nothing was ever
	/// selected". Without it, every parent render with a null id would wipe the text the user is
	/// still typing.
	/// </summary>
	protected override async Task OnParametersSetAsync()
	{
		// Track the last selected ID to detect actual changes
		if (SelectedProductId.HasValue)
		{
			_lastSelectedProductId = SelectedProductId;

			// Load product if not in cache
			if (!_productCache.ContainsKey(SelectedProductId.Value))
			{
				await LoadProductAsync(SelectedProductId.Value);
			}
		}
		else if (_lastSelectedProductId.HasValue)
		{
			_lastSelectedProductId = null;
			_currentSearchText = string.Empty;
			if (_autocomplete is not null)
			{
				await _autocomplete.ClearAsync();
			}
		}
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "product-autocomplete-wrapper " + Class);
		builder.AddAttribute(2, "style", Style);
		// The key handler sits on the wrapper, so F4 is caught from the input and from the toggle
		// button alike.
		builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDownAsync));

		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "class", "product-autocomplete-input");

		builder.OpenComponent<MudAutocomplete<LookupItemDTO>>(8);
		// User attributes come first so the explicit parameters below win over any with the same
		// name.
		builder.AddMultipleAttributes(9, UserAttributes);
		builder.AddComponentParameter(10, "Value", SelectedProduct);
		builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<LookupItemDTO>(this, OnValueChanged));
		builder.AddComponentParameter(12, "TextChanged", EventCallback.Factory.Create<string>(this, OnTextChanged));
		builder.AddComponentParameter(13, "SearchFunc", new Func<string, CancellationToken, Task<IEnumerable<LookupItemDTO>>>(SearchProducts));
		// The null check lets a null item render as empty text.
		builder.AddComponentParameter(14, "ToStringFunc", new Func<LookupItemDTO, string>(item => item?.Name ?? string.Empty));
		builder.AddComponentParameter(15, "Label", Label);
		builder.AddComponentParameter(16, "Variant", Variant);
		builder.AddComponentParameter(17, "Margin", Margin);
		builder.AddComponentParameter(18, "Dense", Dense);
		builder.AddComponentParameter(19, "Required", Required);
		builder.AddComponentParameter(20, "RequiredError", RequiredError);
		builder.AddComponentParameter(21, "Disabled", Disabled);
		// This matches the PageSize of 50 requested in SearchProducts.
		builder.AddComponentParameter(22, "MaxItems", (int?)50);
		builder.AddComponentParameter(23, "MinCharacters", 1);
		// A search runs 300 ms after the last keystroke, not on every key.
		builder.AddComponentParameter(24, "DebounceInterval", 300);
		// Emptying the text resets the value to null, which goes through OnValueChanged(null) and
		// notifies the parent.
		builder.AddComponentParameter(25, "ResetValueOnEmptyText", true);
		builder.AddComponentParameter(26, "CoerceText", true);
		builder.AddComponentParameter(27, "CoerceValue", true);
		builder.AddComponentParameter(28, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSearchDialog));
		builder.AddComponentParameter(29, "AdornmentIcon", SearchIconSvg);
		builder.AddComponentParameter(30, "Clearable", Clearable);
		builder.AddComponentParameter(31, "Placeholder", EffectivePlaceholder);
		builder.AddAttribute(32, "ItemTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
		{
			itemBuilder.OpenComponent<MudText>(33);
			itemBuilder.AddComponentParameter(34, "Typo", Typo.body2);
			itemBuilder.AddAttribute(35, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(36, context.Name)));
			itemBuilder.CloseComponent();
		}));
		builder.AddAttribute(37, "ItemSelectedTemplate", (RenderFragment<LookupItemDTO>)(context => itemBuilder =>
		{
			itemBuilder.OpenComponent<MudText>(38);
			itemBuilder.AddComponentParameter(39, "Typo", Typo.body2);
			itemBuilder.AddAttribute(40, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(41, context.Name)));
			itemBuilder.CloseComponent();
		}));
		builder.AddComponentReferenceCapture(42, component => _autocomplete = (MudAutocomplete<LookupItemDTO>)component);
		builder.CloseComponent();

		builder.CloseElement();

		// The toggle is hidden while disabled, so the search mode cannot change in a disabled
		// field.
		if (ShowBarcodeToggle && !Disabled)
		{
			builder.OpenComponent<MudTooltip>(43);
			builder.AddComponentParameter(44, "Text", BarcodeTooltipText);
			builder.AddComponentParameter(45, "Placement", Placement.Top);
			builder.AddComponentParameter(46, "Arrow", true);
			builder.AddAttribute(47, "ChildContent", (RenderFragment)(tooltipBuilder =>
			{
				tooltipBuilder.OpenElement(48, "button");
				// Setting type to button keeps the click from submitting an enclosing form.
				tooltipBuilder.AddAttribute(49, "type", "button");
				tooltipBuilder.AddAttribute(50, "class", "barcode-mode-chip " + (IncludeBarcode ? "active" : "inactive"));
				tooltipBuilder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleIncludeBarcodeAsync));

				tooltipBuilder.OpenComponent<MudIcon>(53);
				tooltipBuilder.AddComponentParameter(54, "Icon", BarcodeIconSvg);
				tooltipBuilder.AddComponentParameter(55, "Size", Size.Small);
				tooltipBuilder.AddComponentParameter(56, "Class", "barcode-chip-icon");
				tooltipBuilder.CloseComponent();

				tooltipBuilder.AddMarkupContent(57, "\r\n\t\t\t\t");
				tooltipBuilder.AddMarkupContent(58, "<span class=\"barcode-chip-label\">Barra</span>");
				if (IncludeBarcode)
				{
					tooltipBuilder.AddMarkupContent(59, "<span class=\"barcode-chip-badge\">ON</span>");
				}

				tooltipBuilder.CloseElement();
			}));
			builder.CloseComponent();
		}

		builder.CloseElement();
	}
}
