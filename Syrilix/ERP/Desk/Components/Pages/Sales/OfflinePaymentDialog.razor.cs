/*
 * Shows a modal for confirming a manual payment: it displays the amount, collects a transaction or
 * authorization code, and closes the MudBlazor dialog with that code trimmed as the result. The
 * markup is built in code, with BuildRenderTree wrapping two fragments, one for the content and
 * one for the buttons. The shared field _transactionId is written by the text field's ValueChanged
 * callback and read by Confirmar and by the Confirm button's Disabled state. After the first
 * render, focus moves to the input through the captured component reference and then through a
 * JavaScript helper.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

public class OfflinePaymentDialog : ComponentBase
{	
	/// <summary>
	/// SVG markup passed to MudIcon's Icon parameter as the receipt glyph shown above the title.
	/// </summary>
	private const string ReceiptIcon = "<path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><g><path d=\"M19.5,3.5L18,2l-1.5,1.5L15,2l-1.5,1.5L12,2l-1.5,1.5L9,2L7.5,3.5L6,2v14H3v3c0,1.66,1.34,3,3,3h12c1.66,0,3-1.34,3-3V2 L19.5,3.5z M19,19c0,0.55-0.45,1-1,1s-1-0.45-1-1v-3H8V5h11V19z\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"7\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"7\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"10\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"10\"/></g>";

	/// <summary>
	/// Supplied by the hosting MudBlazor dialog; Confirmar closes through it with a result and
	/// Cancel closes it as canceled.
	/// </summary>
	[CascadingParameter] 
	private IMudDialogInstance MudDialog { get; set; }

	// [ STATE ]
	private MudTextField<string> _inputField;
	private MudButton _btnConfirmar;
	/// <summary>
	/// Holds the typed code; because the field is Immediate it updates on every keystroke, so the
	/// Confirm button's Disabled state changes while typing.
	/// </summary>
	private string _transactionId = string.Empty;
	
	// [ INJECTIONS ]
	[Inject] private IJSRuntime JSRuntime { get; set; }
	
	// [ MONTO ]
	[Parameter]
	public decimal Monto { get; set; }

	// [ PARAMETROS CONFIGURABLES (Backward Compatibility / Expandible) ]
	[Parameter] 
	public string Title { get; set; } = "Pago Manual";

	[Parameter] 
	public string Label { get; set; } = "ID de Transacción";

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender)
		{
			// Runs only on the first render and waits 150 ms before moving focus, so the dialog
			// markup is in place when focus is applied.
			await Task.Delay(150);
			
			// Any exception from focusing or from the JavaScript call is swallowed, so a missing
			// uiHelpers function leaves the dialog usable without focus.
			try 
			{
				// 🎯 Hacer foco y seleccionar utilizando API MudBlazor de referencia directa
				if (_inputField != null)
				{
					// Selecting right after focusing highlights any existing text, so the next
					// keystroke replaces it.
					await _inputField.FocusAsync();
					await _inputField.SelectAsync();
				}
				
				// 🎯 Fallback extra de barrido global para contextos de SPA en .NET MAUI
				await JSRuntime.InvokeVoidAsync("uiHelpers.focusElement", "#offline-payment-input input, .offline-payment-input input", 0);
			}
			catch 
			{
				// Silencioso
			}
		}
	}

	// -----------------------------------------------------------------
	// 🎯 FUNCIONES HOLGADAS (Responsabilidad Única)
	// -----------------------------------------------------------------
	private void Confirmar()
	{
		// When the bound field is blank, the code falls back to the component's Value and then to
		// its Text; for example, "  A12 " becomes "A12" after Trim.
		string? valor = string.IsNullOrWhiteSpace(_transactionId) 
			? _inputField?.Value ?? _inputField?.Text 
			: _transactionId;

		// Blank or whitespace-only input does nothing and leaves the dialog open.
		if (!string.IsNullOrWhiteSpace(valor))
		{
			MudDialog.Close(DialogResult.Ok(valor.Trim()));
		}
	}

	private void Cancel() => MudDialog.Cancel();

	/// <summary>
	/// The same handler is attached to the MudDialog, the content div and the text field, so one
	/// Enter press can reach Confirmar from several places.
	/// </summary>
	private void HandleKeyDown(KeyboardEventArgs e)
	{
		if (e.Key == "Enter" || e.Key == "NumpadEnter")
		{
			Confirmar();
		}
	}
	
	/// <summary>
	/// Enter is also handled on key release from the text field, in addition to keydown.
	/// </summary>
	private void HandleKeyUp(KeyboardEventArgs e)
	{
		if (e.Key == "Enter" || e.Key == "NumpadEnter")
		{
			Confirmar();
		}
	}

	// -----------------------------------------------------------------
	// 🎯 MARCADO DEL DIALOGO
	// -----------------------------------------------------------------
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddComponentParameter(1, "Class", "manual-payment-dialog");
		// MudDialog receives onkeydown as a plain attribute, so Enter pressed anywhere in the
		// dialog reaches HandleKeyDown.
		builder.AddComponentParameter(2, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
		builder.AddComponentParameter(3, "DialogContent", (RenderFragment)BuildDialogContent);
		builder.AddComponentParameter(4, "DialogActions", (RenderFragment)BuildDialogActions);
		builder.CloseComponent();
	}

	/// <summary>
	/// Sequence numbers restart at 0 because each RenderFragment has its own builder.
	/// </summary>
	private void BuildDialogContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex flex-column align-center py-6 px-4 dialog-container");
		builder.AddAttribute(2, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
		// A tabindex of -1 lets the container take focus from script without entering the Tab
		// order, and its keydown handler still catches Enter; the inline style hides the focus
		// outline.
		builder.AddAttribute(3, "tabindex", "-1");
		builder.AddAttribute(4, "style", "outline: none;");

		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "class", "icon-wrapper mb-4");
		builder.OpenComponent<MudIcon>(7);
		builder.AddComponentParameter(8, "Icon", ReceiptIcon);
		builder.AddComponentParameter(9, "Size", Size.Large);
		builder.AddComponentParameter(10, "Color", Color.Primary);
		builder.CloseComponent();
		builder.CloseElement();

		builder.OpenComponent<MudText>(11);
		builder.AddComponentParameter(12, "Typo", Typo.h6);
		builder.AddComponentParameter(13, "Align", Align.Center);
		builder.AddComponentParameter(14, "Class", "font-bold");
		builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(content => content.AddContent(0, Title)));
		builder.CloseComponent();

		builder.OpenComponent<MudText>(16);
		builder.AddComponentParameter(17, "Typo", Typo.body2);
		builder.AddComponentParameter(18, "Align", Align.Center);
		builder.AddComponentParameter(19, "Class", "mt-2 text-secondary");
		builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Por favor, confirme la transacción ingresando el número de comprobante o código de autorización correspondiente.")));
		builder.CloseComponent();

		builder.OpenElement(21, "div");
		builder.AddAttribute(22, "class", "amount-tag mt-6 px-6 py-2");
		builder.OpenComponent<MudText>(23);
		builder.AddComponentParameter(24, "Typo", Typo.h5);
		builder.AddComponentParameter(25, "Class", "amount-text font-bold text-primary");
		builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content =>
		{
			content.AddContent(0, "Total: ");
			// "C2" formats with the current culture's currency; for example, 1234.5 in en-US
			// renders as "$1,234.50".
			content.AddContent(1, Monto.ToString("C2"));
		}));
		builder.CloseComponent();
		builder.CloseElement();

		// ID / Dato a Confirmar
		builder.OpenElement(27, "div");
		builder.AddAttribute(28, "class", "mt-6 w-100");
		builder.OpenComponent<MudTextField<string>>(29);
		// This Id and the offline-payment-input class match the selectors passed to
		// uiHelpers.focusElement in OnAfterRenderAsync.
		builder.AddComponentParameter(30, "Id", "offline-payment-input");
		builder.AddComponentParameter(31, "AutoFocus", true);
		builder.AddComponentParameter(32, "Label", Label);
		builder.AddComponentParameter(33, "Variant", Variant.Outlined);
		builder.AddComponentParameter(34, "Immediate", true);
		builder.AddComponentParameter(35, "FullWidth", true);
		builder.AddComponentParameter(36, "Placeholder", "Ingrese el identificador provisto por el cliente o la terminal");
		builder.AddComponentParameter(37, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
		builder.AddComponentParameter(38, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyUp));
		builder.AddComponentParameter(39, "Class", "mt-2 offline-payment-input");
		// Value and ValueChanged form a manual two-way binding to _transactionId, and each change
		// triggers a re-render that recomputes the Confirm button's Disabled state.
		builder.AddComponentParameter(40, "Value", _transactionId);
		builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => _transactionId = value)));
		// The captured reference is used for focusing after the first render and as a value
		// fallback in Confirmar.
		builder.AddComponentReferenceCapture(42, reference => _inputField = (MudTextField<string>)reference);
		builder.CloseComponent();
		builder.CloseElement();

		builder.CloseElement();
	}

	private void BuildDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex justify-center pb-6 w-100");

		builder.OpenComponent<MudButton>(2);
		builder.AddComponentParameter(3, "id", "btn-offline-confirm");
		builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirmar));
		builder.AddComponentParameter(5, "Variant", Variant.Filled);
		builder.AddComponentParameter(6, "Color", Color.Success);
		// Evaluated on every render, so Confirm stays disabled until a non-whitespace code is
		// entered.
		builder.AddComponentParameter(7, "Disabled", string.IsNullOrWhiteSpace(_transactionId));
		builder.AddComponentParameter(8, "Class", "mr-2 px-6");
		builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Confirmar")));
		builder.AddComponentReferenceCapture(10, reference => _btnConfirmar = (MudButton)reference);
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(11);
		// Cancel closes the dialog as canceled, so the caller receives no transaction code.
		builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		builder.AddComponentParameter(13, "Variant", Variant.Outlined);
		builder.AddComponentParameter(14, "Color", Color.Error);
		builder.AddComponentParameter(15, "Class", "px-6");
		builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
		builder.CloseComponent();

		builder.CloseElement();
	}
}
