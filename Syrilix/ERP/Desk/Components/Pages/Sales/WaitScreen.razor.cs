/*
 * Renders a progress dialog built entirely in C#. It is a MudDialog whose content is a centered
 * column holding an indeterminate spinner, the Message text and a fixed caption. The dialog has no
 * actions area and no close handler of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// A simple dialog used to block user interaction during long-running tasks.
/// </summary>
public class WaitScreen : ComponentBase
{
	/// <summary>
	/// Gets or sets the message to be displayed in the dialog.
	/// </summary>
	[Parameter]
	public string Message { get; set; } = "Procesando...";

	/// <summary>
	/// Provides access to the hosting dialog instance.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = default!;

	/// <summary>
	/// The tree is built by hand. Each sequence number is a fixed literal so Blazor's diff can
	/// match frames between renders. Numbers inside the nested fragments belong to a separate
	/// builder, so continuing the count there is optional.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddComponentParameter(1, "Class", "wait-screen-dialog");
		builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
		{
			content.OpenElement(3, "div");
			content.AddAttribute(4, "class", "d-flex flex-column align-center justify-center pa-4");
			content.AddAttribute(5, "style", "min-width: 250px;");

			content.OpenComponent<MudProgressCircular>(6);
			content.AddComponentParameter(7, "Color", Color.Primary);
			content.AddComponentParameter(8, "Indeterminate", true);
			content.AddComponentParameter(9, "Size", Size.Large);
			content.AddComponentParameter(10, "Class", "mb-4");
			content.CloseComponent();

			content.OpenComponent<MudText>(11);
			content.AddComponentParameter(12, "Typo", Typo.h6);
			content.AddComponentParameter(13, "Align", Align.Center);
			// AddContent renders Message as encoded text, so any markup in it shows literally. The
			// caption below uses AddMarkupContent, which emits its string as raw HTML.
			content.AddAttribute(14, "ChildContent", (RenderFragment)(text => text.AddContent(15, Message)));
			content.CloseComponent();

			content.OpenComponent<MudText>(16);
			content.AddComponentParameter(17, "Typo", Typo.caption);
			content.AddComponentParameter(18, "Class", "mt-2 text-muted");
			content.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(20, "Por favor, aguarde...")));
			content.CloseComponent();

			content.CloseElement();
		}));
		builder.CloseComponent();
	}
}
