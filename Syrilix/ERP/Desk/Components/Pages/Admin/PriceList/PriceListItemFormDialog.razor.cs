/*
 * A MudBlazor dialog that adds or edits one item of a price list, with its markup built by hand in
 * BuildRenderTree instead of Razor markup. OnInitialized copies the incoming item, if any, into a
 * SavePriceListItemRequest, and every input writes back into that request through its ValueChanged
 * callback. MudForm reports its validity into _success, which, together with _processing, decides
 * whether the save button is enabled. Submit sends the request through the price list service. On
 * success it closes the dialog with an Ok(true) result; on failure it shows the response message
 * and leaves the dialog open.
 */
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Models;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.PriceList;

/// <summary>
/// Dialog for adding or editing a price list item.
/// </summary>
public class PriceListItemFormDialog : ComponentBase
{
	/// <summary>
	/// Cascaded MudDialog instance.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; }

	/// <summary>
	/// Price list identifier.
	/// </summary>
	[Parameter]
	public Guid PriceListId { get; set; }

	/// <summary>
	/// Item to edit. Null means add mode.
	/// </summary>
	[Parameter]
	public PriceListItemDto Item { get; set; }

	/// <summary>
	/// Gets or sets the PriceListService.
	/// </summary>
	[Inject]
	private IPriceListService PriceListService { get; set; }

	/// <summary>
	/// Gets or sets the Snackbar.
	/// </summary>
	[Inject]
	private ISnackbar Snackbar { get; set; }

	/// <summary>
	/// Validity pushed back from MudForm. It starts false, so the save button stays disabled until
	/// the form first reports itself valid.
	/// </summary>
	private bool _success;
	private string[] _errors = { };
	private SavePriceListItemRequest _model = new();
	private bool _processing = false;
	/// <summary>
	/// Set only when Item is supplied. It disables the product picker, so an edit can change price
	/// and discount but not the product.
	/// </summary>
	private bool _isEdit = false;

	/// <summary>
	/// Called when the component is initialized.
	/// </summary>
	protected override void OnInitialized()
	{
		// Runs once per dialog instance, so a later change to Item or PriceListId does not rebuild
		// _model.
		if (Item != null)
		{
			_isEdit = true;
			_model = new SavePriceListItemRequest
			{
				Id = Item.Id,
				PriceListId = PriceListId,
				ProductId = Item.ProductId,
				Price = Item.Price,
				DiscountPercent = Item.DiscountPercent
			};
		}
		else
		{
			// Add mode sets only the price list; the product, price and discount keep whatever the
			// request type starts with.
			_model = new SavePriceListItemRequest
			{
				PriceListId = PriceListId
			};
		}
	}

	private async Task Submit()
	{
		// Stops a second save from starting while the first is still awaiting, for example when a
		// click event was queued before the button re-rendered as disabled.
		if (_processing)
		{
			return;
		}

		try
		{
			_processing = true;
			// PriceListId goes both as an argument and inside _model, where OnInitialized copied
			// it from the same parameter.
			var response = await PriceListService.SaveItemAsync(PriceListId, _model);
			if (response.Status)
			{
				Snackbar.Add("Producto guardado correctamente", Severity.Success);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				// The dialog stays open with the entered values, so the user can correct them and
				// retry.
				Snackbar.Add(response.Message, Severity.Error);
			}
		}
		finally
		{
			// Runs even if SaveItemAsync throws, so a failed call does not leave the button
			// locked.
			_processing = false;
		}
	}

	/// <summary>
	/// Closes without a result, so the caller sees a cancelled dialog rather than Ok.
	/// </summary>
	private void Cancel() => MudDialog.Cancel();

	/// <summary>
	/// Builds the dialog layout.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Sequence numbers are fixed literals per source position, so the renderer can match
		// frames between renders. DialogActions takes 46 because 2 to 45 are used inside
		// RenderContent.
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderContent);
		builder.AddAttribute(46, "DialogActions", (RenderFragment)RenderActions);
		builder.CloseComponent();
	}

	private void RenderContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudForm>(2);
		builder.AddAttribute(3, "Model", (object)_model);
		builder.AddAttribute(4, "IsValid", _success);
		// Together with IsValid, this forms a two-way binding, so each validation pass updates
		// _success and re-renders the actions.
		builder.AddAttribute(5, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _success = value));
		builder.AddAttribute(6, "Errors", _errors);
		builder.AddAttribute(7, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
		builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderGrid);
		builder.CloseComponent();
	}

	private void RenderGrid(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(9);
		builder.AddAttribute(10, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(11);
			grid.AddAttribute(12, "xs", 12);
			grid.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<ProductAutocomplete>(14);
				item.AddAttribute(15, "Label", "Producto");
				item.AddAttribute(16, "Disabled", _isEdit);
				item.AddAttribute(17, "SelectedProductId", _model.ProductId == Guid.Empty ? null : _model.ProductId);
				item.AddAttribute(18, "SelectedProductIdChanged", EventCallback.Factory.Create<Guid?>(this, value => _model.ProductId = value ?? Guid.Empty));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(20);
			grid.AddAttribute(21, "xs", 6);
			grid.AddAttribute(22, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudNumericField<decimal>>(23);
				item.AddAttribute(24, "Label", "Precio");
				item.AddAttribute(25, "Min", 0.01m);
				item.AddAttribute(26, "Required", true);
				item.AddAttribute(27, "RequiredError", Msg.Get(Err.Validation.PriceRequired));
				item.AddAttribute(28, "Format", "N2");
				item.AddAttribute(29, "Variant", Variant.Outlined);
				item.AddAttribute(30, "Margin", Margin.Dense);
				item.AddAttribute(31, "Value", _model.Price);
				item.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _model.Price = value));
				item.CloseComponent();
			}));
			grid.CloseComponent();

			grid.OpenComponent<MudItem>(34);
			grid.AddAttribute(35, "xs", 6);
			grid.AddAttribute(36, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudNumericField<decimal?>>(37);
				item.AddAttribute(38, "Label", "Descuento %");
				// Discount is optional: null means no discount, and any value is kept within 0 to
				// 100.
				item.AddAttribute(39, "Min", (decimal?)0m);
				item.AddAttribute(40, "Max", (decimal?)100m);
				item.AddAttribute(41, "Format", "N2");
				item.AddAttribute(42, "Variant", Variant.Outlined);
				item.AddAttribute(43, "Margin", Margin.Dense);
				item.AddAttribute(44, "Value", _model.DiscountPercent);
				item.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => _model.DiscountPercent = value));
				item.CloseComponent();
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void RenderActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(47);
		builder.AddAttribute(48, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		builder.AddAttribute(49, "ChildContent", (RenderFragment)(content => content.AddContent(50, "Cancelar")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(52);
		builder.AddAttribute(53, "Color", Color.Primary);
		builder.AddAttribute(54, "Variant", Variant.Filled);
		builder.AddAttribute(55, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
		// Save stays disabled while a save is in flight or while the form is not valid.
		builder.AddAttribute(56, "Disabled", _processing || !_success);
		builder.AddAttribute(57, "ChildContent", (RenderFragment)(content => content.AddContent(58, "Guardar")));
		builder.CloseComponent();
	}
}
