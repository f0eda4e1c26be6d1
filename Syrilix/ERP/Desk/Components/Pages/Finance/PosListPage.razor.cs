/*
 * Defines a per-point-of-sale revenue record and a MudBlazor dialog, built in C# rather than
 * markup, that requires a refund reason before confirming a Mercado Pago refund. The text field
 * writes into Reason through its ValueChanged callback, and each resulting re-render recomputes
 * whether the confirm button is enabled. Confirm closes the dialog with the reason as an Ok
 * result, and Cancel closes it as cancelled, so the reason travels back to whoever opened the
 * dialog through the dialog result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Finance;

/// <summary>
/// Plain data holder with no logic; nothing here derives TotalAmount from CashAmount and MpAmount,
/// so their consistency depends on whoever fills the object.
/// </summary>
public class PosRevenueSummary
{
	public string PosName { get; set; } = string.Empty;
	public decimal CashAmount { get; set; }
	public decimal MpAmount { get; set; }
	public decimal TotalAmount { get; set; }
	public int Count { get; set; }
}

public class MercadoPagoRefundDialog : ComponentBase
{
	/// <summary>
	/// Supplied by the MudBlazor dialog host; the null! initializer means Confirm and Cancel only
	/// work when the component is rendered as a dialog.
	/// </summary>
	[CascadingParameter] protected IMudDialogInstance MudDialog { get; set; } = null!;
	protected string Reason { get; set; } = string.Empty;

	protected void Confirm()
	{
		// Repeats the button's Disabled check so that an empty or whitespace reason such as "   "
		// leaves the dialog open instead of closing it.
		if (string.IsNullOrWhiteSpace(Reason)) return;
		MudDialog.Close(DialogResult.Ok(Reason));
	}

	protected void Cancel() => MudDialog.Cancel();

	/// <summary>
	/// Sequence numbers are fixed literals that Blazor uses to diff renders; gaps (7, 17, 33) are
	/// harmless, but reusing or reordering numbers breaks diffing.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);

		builder.AddAttribute(1, "TitleContent", (RenderFragment)(title =>
		{
			title.OpenElement(2, "div");
			title.AddAttribute(3, "class", "d-flex align-center gap-2");
			title.OpenComponent<MudIcon>(4);
			// The icon is passed as raw SVG path markup, which MudIcon renders directly.
			title.AddComponentParameter(5, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12.5 8c-2.65 0-5.05.99-6.9 2.6L2 7v9h9l-3.62-3.62c1.39-1.16 3.16-1.88 5.12-1.88 3.54 0 6.55 2.31 7.6 5.5l2.37-.78C21.08 11.03 17.15 8 12.5 8z\"/>");
			title.AddComponentParameter(6, "Color", Color.Error);
			title.CloseComponent();
			title.OpenComponent<MudText>(8);
			title.AddComponentParameter(9, "Typo", Typo.h6);
			title.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, "Confirmar Reembolso Mercado Pago")));
			title.CloseComponent();
			title.CloseElement();
		}));

		builder.AddAttribute(12, "DialogContent", (RenderFragment)(content =>
		{
			content.OpenComponent<MudText>(13);
			content.AddComponentParameter(14, "Class", "mb-4");
			content.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "¿Está seguro de que desea reembolsar este pago? Esta operación devolverá el dinero en su totalidad al cliente a través de Mercado Pago y no se puede deshacer.")));
			content.CloseComponent();

			content.OpenComponent<MudTextField<string>>(18);
			content.AddComponentParameter(19, "Label", "Motivo / Comentario del Reembolso");
			content.AddComponentParameter(20, "Variant", Variant.Outlined);
			content.AddComponentParameter(21, "Lines", 3);
			content.AddComponentParameter(22, "Required", true);
			content.AddComponentParameter(23, "RequiredError", "El motivo del reembolso es obligatorio para continuar.");
			content.AddComponentParameter(24, "Placeholder", "Ej: Cliente canceló el pedido / Error en cobro");
			content.AddComponentParameter(25, "Class", "mt-2");
			content.AddComponentParameter(26, "Value", Reason);
			// Because the callback is created with this as its receiver, each change re-renders
			// the dialog, which re-evaluates Disabled on the confirm button.
			content.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Reason = value));
			content.CloseComponent();
		}));

		builder.AddAttribute(28, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(29);
			actions.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddAttribute(31, "ChildContent", (RenderFragment)(text => text.AddContent(32, "Cancelar")));
			actions.CloseComponent();

			actions.OpenComponent<MudButton>(34);
			actions.AddComponentParameter(35, "Color", Color.Error);
			actions.AddComponentParameter(36, "Variant", Variant.Filled);
			// Computed on every render, so the button becomes enabled as soon as the typed reason
			// contains a non-whitespace character.
			actions.AddComponentParameter(37, "Disabled", string.IsNullOrWhiteSpace(Reason));
			actions.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
			actions.AddAttribute(39, "ChildContent", (RenderFragment)(text => text.AddContent(40, "Confirmar Reembolso")));
			actions.CloseComponent();
		}));

		builder.CloseComponent();
	}
}
