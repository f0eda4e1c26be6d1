/*
 * Collects a WhatsApp phone number in a MudDialog and returns it as the dialog result. The country
 * select and the number field write to SelectedCountry and PhoneNumber through ValueChanged
 * callbacks. Each callback re-renders the component, which re-evaluates whether Aceptar is
 * enabled. Confirm joins the country's dial code with the space-stripped number and closes with
 * DialogResult.Ok, while Cancel closes the dialog as cancelled. An info alert tells the user to
 * paste the invoice PDF from the clipboard once the chat opens.
 */
using System;
using Syrilix.ERP.Models.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// Dialog for capturing a phone number for WhatsApp, with country dial-code selection.
/// Returns the full number (prefix + national) as a string on confirmation.
/// </summary>
public class WhatsAppContactDialog : ComponentBase
{
	private CountryIsoCode SelectedCountry { get; set; } = CountryIsoCodeExtensions.GetDefault();
	/// <summary>
	/// Starts empty, which keeps Aceptar disabled until the user types something other than
	/// whitespace.
	/// </summary>
	private string PhoneNumber { get; set; } = string.Empty;

	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = default!;

	[Inject]
	private IDialogService DialogService { get; set; } = default!;

	private void Cancel()
	{
		MudDialog.Cancel();
	}

	private void Confirm()
	{
		// Only ordinary spaces are removed; dashes, parentheses and tabs pass through unchanged.
		// For example, if GetDialCode() returned "+34" and the field held "600 123 456", the
		// result is "+34600123456".
		var fullNumber = SelectedCountry.GetDialCode() + PhoneNumber.Replace(" ", "");
		MudDialog.Close(DialogResult.Ok(fullNumber));
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		// The method groups are invoked again on every render, so they always read the current
		// SelectedCountry and PhoneNumber.
		builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildContent);
		builder.AddAttribute(2, "DialogActions", (RenderFragment)BuildActions);
		builder.CloseComponent();
	}

	private void BuildContent(RenderTreeBuilder content)
	{
		content.OpenElement(0, "div");
		content.AddAttribute(1, "class", "d-flex gap-2");

		content.OpenComponent<MudSelect<CountryIsoCode>>(2);
		content.AddComponentParameter(3, "Label", "País");
		content.AddComponentParameter(4, "Variant", Variant.Outlined);
		content.AddComponentParameter(5, "Class", "flex-grow-0");
		content.AddComponentParameter(6, "Style", "width: 250px;");
		content.AddComponentParameter(7, "SearchBox", true);
		content.AddComponentParameter(8, "SearchBoxAutoFocus", true);
		content.AddComponentParameter(9, "Margin", Margin.Dense);
		content.AddComponentParameter(10, "Value", SelectedCountry);
		content.AddComponentParameter(11, "ValueChanged",
			EventCallback.Factory.Create<CountryIsoCode>(this, value => SelectedCountry = value));
		// Adds one item per enum value in declaration order. Every item shares sequence 13, and
		// without @key Blazor matches loop items by position.
		content.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
		{
			foreach (var isoCode in Enum.GetValues<CountryIsoCode>())
			{
				items.OpenComponent<MudSelectItem<CountryIsoCode>>(13);
				items.AddComponentParameter(14, "Value", isoCode);
				items.AddAttribute(15, "ChildContent", (RenderFragment)(label =>
				{
					label.AddContent(16, isoCode.GetFlagEmoji());
					label.AddContent(17, " ");
					label.AddContent(18, isoCode.GetName());
					label.AddContent(19, " (");
					label.AddContent(20, isoCode.GetDialCode());
					label.AddContent(21, ")");
				}));
				items.CloseComponent();
			}
		}));
		content.CloseComponent();

		content.OpenComponent<MudTextField<string>>(22);
		content.AddComponentParameter(23, "Label", "Número (sin prefijo)");
		content.AddComponentParameter(24, "Variant", Variant.Outlined);
		// Immediate makes ValueChanged fire on each keystroke rather than on blur. This lets the
		// Disabled state of Aceptar update while the user types.
		content.AddComponentParameter(25, "Immediate", true);
		content.AddComponentParameter(26, "AutoFocus", true);
		content.AddComponentParameter(27, "Class", "flex-grow-1");
		content.AddComponentParameter(28, "Margin", Margin.Dense);
		content.AddComponentParameter(29, "Value", PhoneNumber);
		content.AddComponentParameter(30, "ValueChanged",
			EventCallback.Factory.Create<string>(this, value => PhoneNumber = value));
		content.CloseComponent();

		content.CloseElement();

		content.OpenComponent<MudAlert>(31);
		content.AddComponentParameter(32, "Severity", Severity.Info);
		content.AddComponentParameter(33, "Class", "mt-4");
		// Markup content is used so that the <b> tags render as bold text.
		content.AddAttribute(34, "ChildContent", (RenderFragment)(alert => alert.AddMarkupContent(35,
			"El chat se abrirá automáticamente. Una vez abierto, presione <b>Ctrl + V</b> para adjuntar el PDF de la factura que ya ha sido copiado al portapapeles.")));
		content.CloseComponent();
	}

	private void BuildActions(RenderTreeBuilder actions)
	{
		actions.OpenComponent<MudButton>(0);
		// Cancel closes the dialog as cancelled, so the caller receives no number.
		actions.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		actions.AddComponentParameter(2, "Color", Color.Default);
		actions.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, "Cancelar")));
		actions.CloseComponent();

		actions.OpenComponent<MudButton>(5);
		actions.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
		actions.AddComponentParameter(7, "Color", Color.Primary);
		// Disabled is computed from PhoneNumber at render time. Whitespace-only input keeps the
		// button disabled, but any other character, even a lone dash, enables it.
		actions.AddComponentParameter(8, "Disabled", string.IsNullOrWhiteSpace(PhoneNumber));
		actions.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, "Aceptar")));
		actions.CloseComponent();
	}
}
