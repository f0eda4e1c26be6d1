/*
 * A MudBlazor dialog that asks for a name and hands it back to whoever opened it. On first
 * initialization the editable name is seeded from CurrentName. The text field keeps NewName in
 * sync as the user types, and each change re-renders the dialog, which turns the submit button on
 * or off. Submit closes the dialog with NewName as an Ok result, while Cancel closes it with no
 * result.
 */
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Security.Roles;

public class CloneRoleDialog : ComponentBase
{
	private const string CopyIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>";

	/// <summary>
	/// Supplied by the enclosing MudBlazor dialog host; Submit and Cancel need it set before they
	/// run.
	/// </summary>
	[CascadingParameter]
	protected IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	public string CurrentName { get; set; } = string.Empty;

	protected string NewName { get; set; } = string.Empty;

	/// <summary>
	/// Runs once per instance, so a later change to CurrentName won't reset what the user typed.
	/// Example: CurrentName "Admin" gives "Admin (Copia)".
	/// </summary>
	protected override void OnInitialized()
	{
		NewName = CurrentName + " (Copia)";
	}

	/// <summary>
	/// The name is returned untrimmed, so " Ventas " comes back with its spaces.
	/// </summary>
	protected void Submit() => MudDialog.Close(DialogResult.Ok(NewName));

	protected void Cancel() => MudDialog.Cancel();

	/// <summary>
	/// The sequence numbers are fixed constants so the renderer can match frames between renders;
	/// keep them unique and in source order when editing.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "TitleContent", new RenderFragment(title =>
		{
			title.OpenComponent<MudText>(2);
			title.AddComponentParameter(3, "Typo", Typo.h6);
			title.AddAttribute(4, "ChildContent", new RenderFragment(text =>
			{
				text.OpenComponent<MudIcon>(5);
				text.AddComponentParameter(6, "Icon", CopyIcon);
				text.AddComponentParameter(7, "Class", "mr-3 mb-n1");
				text.CloseComponent();
				text.AddMarkupContent(8, "\r\n\t\t\tClonar Rol\r\n\t\t");
			}));
			title.CloseComponent();
		}));
		builder.AddAttribute(9, "DialogContent", new RenderFragment(content =>
		{
			content.OpenComponent<MudTextField<string>>(10);
			content.AddComponentParameter(11, "Label", "Nombre del Nuevo Rol");
			content.AddComponentParameter(12, "Variant", Variant.Outlined);
			content.AddComponentParameter(13, "Required", true);
			content.AddComponentParameter(14, "RequiredError", Msg.Get(Err.Validation.NameRequired));
			content.AddComponentParameter(15, "Counter", new int?(50));
			// Counter only displays the 50 limit; MaxLength is what enforces it on input.
			content.AddComponentParameter(16, "MaxLength", 50);
			content.AddComponentParameter(17, "Margin", Margin.Dense);
			content.AddComponentParameter(18, "Value", NewName);
			// Creating the callback with this as receiver re-renders the component after each
			// change, which recomputes the Disabled state below.
			content.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewName = value));
			content.CloseComponent();
		}));
		builder.AddAttribute(20, "DialogActions", new RenderFragment(actions =>
		{
			actions.OpenComponent<MudButton>(21);
			actions.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddAttribute(23, "ChildContent", new RenderFragment(text => text.AddContent(24, "Cancelar")));
			actions.CloseComponent();
			actions.AddMarkupContent(25, "\r\n\t\t");
			actions.OpenComponent<MudButton>(26);
			actions.AddComponentParameter(27, "Color", Color.Primary);
			actions.AddComponentParameter(28, "Variant", Variant.Filled);
			actions.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
			// Re-evaluated on every render; an empty name or one like "   " disables the button.
			actions.AddComponentParameter(30, "Disabled", string.IsNullOrWhiteSpace(NewName));
			actions.AddAttribute(31, "ChildContent", new RenderFragment(text => text.AddMarkupContent(32, "\r\n\t\t\tClonar\r\n\t\t")));
			actions.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
