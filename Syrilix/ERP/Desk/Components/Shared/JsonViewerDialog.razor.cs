/*
 * Shows an already formatted JSON string in a dialog: a heading, a scrollable monospace block
 * holding the text unchanged, and a "Cerrar" button. JsonViewer opens it through the dialog
 * service and passes the text under the key "FormattedJson". Closing goes through the dialog
 * instance that MudBlazor cascades in.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Dialog para visualizar JSON formateado
/// </summary>
public class JsonViewerDialog : ComponentBase
{
	/// <summary>
	/// Supplied by MudBlazor only when this component is shown through the dialog service, so Close
	/// depends on it being opened that way.
	/// </summary>
	[CascadingParameter] 
	private IMudDialogInstance MudDialog { get; set; } = null!;
	
	/// <summary>
	/// The name must match the "FormattedJson" key that JsonViewer puts in DialogParameters, or the
	/// dialog renders empty.
	/// </summary>
	[Parameter]
	public string FormattedJson { get; set; } = string.Empty;

	/// <summary>
	/// Closes the dialog without passing back a result.
	/// </summary>
	private void Close() => MudDialog.Close();

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudBlazor.MudDialog>(0);
		__builder.AddAttribute(1, "DialogContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.OpenComponent<MudBlazor.MudText>(2);
			__builder2.AddComponentParameter(3, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.h6));
			__builder2.AddComponentParameter(4, "Class", "mb-3");
			__builder2.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
				__builder3.AddContent(6, "Detalles de Cambios (JSON)");
			}));
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(7, "\r\n\t\t");
			__builder2.OpenComponent<MudBlazor.MudPaper>(8);
			__builder2.AddComponentParameter(9, "Elevation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
			__builder2.AddComponentParameter(10, "Class", "pa-3");
			// Caps the block at 70% of the viewport height, so long JSON scrolls inside the dialog
			// instead of stretching it.
			__builder2.AddComponentParameter(11, "Style", "max-height: 70vh; overflow-y: auto;");
			__builder2.AddAttribute(12, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
				__builder3.OpenComponent<MudBlazor.MudText>(13);
				__builder3.AddComponentParameter(14, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>(MudBlazor.Typo.body2));
				// pre-wrap keeps the newlines and indentation of the formatted JSON and the "---"
				// separators between blocks; break-word wraps long values.
				__builder3.AddComponentParameter(15, "Style", "font-family: 'Courier New', monospace; white-space: pre-wrap; word-wrap: break-word; margin: 0;");
				__builder3.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
					__builder4.AddContent(17, FormattedJson);
				}));
				__builder3.CloseComponent();
			}));
			__builder2.CloseComponent();
		}));
		__builder.AddAttribute(18, "DialogActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
			__builder2.OpenComponent<MudBlazor.MudButton>(19);
			__builder2.AddComponentParameter(20, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Close)));
			__builder2.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
				__builder3.AddContent(22, "Cerrar");
			}));
			__builder2.CloseComponent();
		}));
		__builder.CloseComponent();
	}
}
