/*
 * Shows one image inside a MudBlazor dialog with a single button that closes it. The image is
 * scaled to fit within the dialog's width and 70% of the viewport height, keeping its proportions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace Syrilix.ERP.Desk.Components.Shared;
/// <summary>
/// Dialog component for previewing images.
/// </summary>
public class ImagePreviewDialog : ComponentBase
{
	/// <summary>
	/// Supplied by MudBlazor when this component is shown as a dialog content. Close depends on it.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = default!;

	[Parameter]
	public string ImageUrl { get; set; } = string.Empty;

	[Parameter]
	public string FileName { get; set; } = string.Empty;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddComponentParameter(1, "DialogContent", (RenderFragment)(content =>
		{
			content.OpenElement(2, "img");
			content.AddAttribute(3, "src", ImageUrl);
			content.AddAttribute(4, "alt", FileName);
			content.AddAttribute(5, "style", "max-width: 100%; max-height: 70vh; object-fit: contain; border-radius: 8px;");
			content.CloseElement();
		}));
		builder.AddComponentParameter(6, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(7);
			actions.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			actions.AddComponentParameter(9, "ChildContent", (RenderFragment)(button => button.AddContent(10, "Cerrar")));
			actions.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private void Close()
	{
		// Closes the dialog without a result value.
		MudDialog.Close();
	}
}
