/*
 * A MudBlazor dialog, built through render-tree calls instead of markup, that collects one
 * product, a quantity, an optional lot and an optional expiration date and returns them as a
 * TransferItem. Each input is two-way bound: its value comes from a private field and its changed
 * callback writes that field back. Add validates the captured form, builds the item and closes the
 * dialog with it. Cancel closes it with no result.
 */
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.WarehouseTransfer;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Inventory.Warehouses;


public class TransferProductDialog : ComponentBase
{
	/// <summary>
	/// Cascaded by the dialog host; Close and Cancel hand the outcome back to whoever opened the
	/// dialog.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter] public List<ProductItem> Products { get; set; } = [];

	/// <summary>
	/// Set by the reference capture in RenderContent, so it stays null until the first render; Add
	/// relies on the button only existing after that.
	/// </summary>
	private MudForm _form = null!;
	private bool _isValid = true;
	private string[] _errors = [];

	private Guid? _selectedProductId;
	/// <summary>
	/// Starts at 1, so the Add button is enabled as soon as a product is picked.
	/// </summary>
	private decimal _quantity = 1;
	/// <summary>
	/// Empty or whitespace text ends up as a null Lot on the returned item.
	/// </summary>
	private string? _lot = string.Empty;
	private DateTime? _expirationDate;

	private List<ProductItem> _products = [];

	protected override void OnInitialized()
	{
		// A null parameter falls back to an empty list.
		_products = Products ?? [];
	}

	private async Task Add()
	{
		// ValidateAsync runs the fields' Required and Min rules. The checks after it repeat the
		// button's disabled condition, so a quantity of 0 leaves the dialog open with nothing
		// returned.
		await _form.ValidateAsync();
		if (!_form.IsValid || !_selectedProductId.HasValue || _quantity <= 0)
			return;

		// For example, a lot of "  " becomes null, and a missing date stays null.
		var item = new TransferItem
		{
			ProductId = _selectedProductId.Value,
			Quantity = _quantity,
			Lot = string.IsNullOrWhiteSpace(_lot) ? null : _lot,
			ExpirationDate = _expirationDate,
			Seq = 0
		};

		MudDialog.Close(DialogResult.Ok(item));
	}

	private async Task Cancel()
	{
		MudDialog.Cancel();
		// Returns a Task so it fits the same callback shape as Add.
		await Task.CompletedTask;
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed constants that Blazor's diff uses to match frames between
		// renders. Each RenderFragment restarts its own numbering, so reusing 0 in nested
		// fragments is fine.
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderContent);
		builder.AddAttribute(2, "DialogActions", (RenderFragment)RenderActions);
		builder.CloseComponent();
	}

	private void RenderContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudForm>(0);
		builder.AddComponentParameter(1, "IsValid", _isValid);
		// Callbacks created with this as receiver re-render the dialog after they run, which is
		// how the Add button's Disabled state tracks user input.
		builder.AddComponentParameter(2, "IsValidChanged",
			EventCallback.Factory.Create<bool>(this, value => _isValid = value));
		builder.AddComponentParameter(3, "Errors", _errors);
		builder.AddComponentParameter(4, "ErrorsChanged",
			EventCallback.Factory.Create<string[]>(this, value => _errors = value));
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(form =>
		{
			form.OpenComponent<MudGrid>(0);
			form.AddAttribute(1, "ChildContent", (RenderFragment)(grid =>
			{
				RenderItem(grid, 0, RenderProductField);
				RenderItem(grid, 1, RenderQuantityField);
				RenderItem(grid, 2, RenderLotFields);
			}));
			form.CloseComponent();
		}));
		// Runs on every render and keeps _form pointing at the live MudForm that Add validates.
		builder.AddComponentReferenceCapture(6, reference => _form = (MudForm)reference);
		builder.CloseComponent();
	}

	/// <summary>
	/// Wraps the content in a grid item that is full width on small screens and half width from md
	/// up. SetKey gives each of the three items a distinct key so the diff keeps them apart.
	/// </summary>
	private static void RenderItem(RenderTreeBuilder builder, int key, RenderFragment content)
	{
		builder.OpenComponent<MudItem>(0);
		builder.SetKey(key);
		builder.AddComponentParameter(1, "xs", 12);
		builder.AddComponentParameter(2, "md", 6);
		builder.AddAttribute(3, "ChildContent", content);
		builder.CloseComponent();
	}

	private void RenderProductField(RenderTreeBuilder builder)
	{
		builder.OpenComponent<ProductAutocomplete>(0);
		builder.AddComponentParameter(1, "SelectedProductId", _selectedProductId);
		builder.AddComponentParameter(2, "SelectedProductIdChanged",
			EventCallback.Factory.Create<Guid?>(this, id => _selectedProductId = id));
		builder.AddComponentParameter(3, "Label", "Producto");
		builder.AddComponentParameter(4, "Variant", Variant.Outlined);
		builder.AddComponentParameter(5, "Required", true);
		builder.AddComponentParameter(6, "RequiredError", Msg.Get(Err.Validation.ProductRequired));
		builder.AddComponentParameter(7, "OnlyActive", true);
		builder.AddComponentParameter(8, "Style", "min-width: 100%; width: 100%;");
		builder.AddComponentParameter(9, "Class", "mt-4");
		builder.AddComponentParameter(10, "Margin", Margin.Dense);
		builder.CloseComponent();
	}

	private void RenderQuantityField(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudNumericField<decimal>>(0);
		builder.AddComponentParameter(1, "Label", "Cantidad");
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Required", true);
		builder.AddComponentParameter(4, "RequiredError", Msg.Get(Err.Validation.FieldRequiredFem, "La cantidad"));
		// Sets the field's lower bound to 0.001, so any positive fraction down to that step is
		// accepted.
		builder.AddComponentParameter(5, "Min", 0.001m);
		builder.AddComponentParameter(6, "Class", "mt-4");
		builder.AddComponentParameter(7, "Margin", Margin.Dense);
		builder.AddComponentParameter(8, "Value", _quantity);
		builder.AddComponentParameter(9, "ValueChanged",
			EventCallback.Factory.Create<decimal>(this, value => _quantity = value));
		builder.CloseComponent();
	}

	private void RenderLotFields(RenderTreeBuilder builder)
	{
		// The lot text field and the date picker share one grid item, so their sequence numbers
		// run on from 7 within the same builder.
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Label", "Lote (Opcional)");
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Class", "mt-4");
		builder.AddComponentParameter(4, "Margin", Margin.Dense);
		builder.AddComponentParameter(5, "Value", _lot);
		builder.AddComponentParameter(6, "ValueChanged",
			EventCallback.Factory.Create<string>(this, value => _lot = value));
		builder.CloseComponent();

		builder.OpenComponent<MudDatePicker>(7);
		builder.AddComponentParameter(8, "Label", "Fecha de Vencimiento (Opcional)");
		builder.AddComponentParameter(9, "Variant", Variant.Outlined);
		builder.AddComponentParameter(10, "Class", "mt-4");
		builder.AddComponentParameter(11, "Margin", Margin.Dense);
		builder.AddComponentParameter(12, "Date", _expirationDate);
		builder.AddComponentParameter(13, "DateChanged",
			EventCallback.Factory.Create<DateTime?>(this, value => _expirationDate = value));
		builder.CloseComponent();
	}

	private void RenderActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(3);
		builder.AddComponentParameter(4, "Color", Color.Primary);
		builder.AddComponentParameter(5, "Variant", Variant.Filled);
		builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Add));
		// Re-evaluated on each render from the current selection and quantity.
		builder.AddComponentParameter(7, "Disabled", !_selectedProductId.HasValue || _quantity <= 0);
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Agregar")));
		builder.CloseComponent();
	}
}
