/*
 * Renders a confirmation prompt inside a MudBlazor dialog. The prompt has a heading row, the
 * question text, optional details and an optional warning, followed by cancel and confirm buttons.
 * The buttons report back only through the cascaded dialog instance, so whoever opened the dialog
 * gets either a cancelled result or an Ok result carrying true. Default texts for the question and
 * the buttons are looked up with Msg.Get when the component is created.
 */
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

public class ConfirmDialog : ComponentBase
{
	/// <summary>
	/// Set as a cascading value by the enclosing dialog. Both button handlers dereference it, so
	/// the component only works when it is shown through a MudBlazor dialog.
	/// </summary>
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = default!;
	[Parameter]
	public string Title { get; set; } = "";
	[Parameter]
	public string ContentText { get; set; } = Msg.Get(Err.Dialog.ConfirmDefaultQuestion);
	[Parameter]
	public string Details { get; set; } = "";
	[Parameter]
	public string ButtonText { get; set; } = Msg.Get(Err.Dialog.BtnConfirm);
	/// <summary>
	/// SVG path markup passed to MudIcon. An empty or whitespace value removes the whole icon row,
	/// and the title then falls back to a standalone heading.
	/// </summary>
	[Parameter]
	public string Icon { get; set; } = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>";
	/// <summary>
	/// Shared by the icon and the confirm button, so the two always match.
	/// </summary>
	[Parameter]
	public Color Color { get; set; } = Color.Error;
	/// <summary>
	/// When true, an alert is added with a fixed "cannot be undone" message from the catalogue,
	/// whatever the other texts say.
	/// </summary>
	[Parameter]
	public bool ShowWarning { get; set; } = true;
	private void Cancel()
	{
		MudDialog.Cancel();
	}

	private void Confirm()
	{
		// The Ok(true) result is how callers tell confirmation apart from Cancel, which closes the
		// dialog as cancelled.
		MudDialog.Close(DialogResult.Ok(true));
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		// The sequence numbers are fixed per call site so Blazor's diff can match frames between
		// renders. Each call needs its own unchanging number.
		__builder.OpenComponent<MudBlazor.MudDialog>(0);
		__builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
		{
			// When an icon is set, the title always goes inside the icon row, even if the title is
			// empty. The plain heading branch below only runs when there is no icon.
			if (!string.IsNullOrWhiteSpace(Icon))
			{
				content.OpenComponent<MudStack>(2);
				content.AddComponentParameter(3, "Row", true);
				content.AddComponentParameter(4, "AlignItems", (AlignItems?)AlignItems.Center);
				content.AddComponentParameter(5, "Spacing", 3);
				content.AddComponentParameter(6, "Class", "mb-4");
				content.AddAttribute(7, "ChildContent", (RenderFragment)(stack =>
				{
					stack.OpenComponent<MudIcon>(8);
					stack.AddComponentParameter(9, "Icon", Icon);
					stack.AddComponentParameter(10, "Size", Size.Large);
					stack.AddComponentParameter(11, "Color", Color);
					stack.CloseComponent();
					stack.AddMarkupContent(12, "\r\n\t\t\t\t");
					stack.OpenComponent<MudText>(13);
					stack.AddComponentParameter(14, "Typo", Typo.h6);
					stack.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, Title)));
					stack.CloseComponent();
				}));
				content.CloseComponent();
			}
			else if (!string.IsNullOrWhiteSpace(Title))
			{
				content.OpenComponent<MudText>(17);
				content.AddComponentParameter(18, "Typo", Typo.h6);
				content.AddComponentParameter(19, "Class", "mb-4");
				content.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, Title)));
				content.CloseComponent();
			}

			// The question text is rendered unconditionally, even when empty.
			content.OpenComponent<MudText>(22);
			content.AddAttribute(23, "ChildContent", (RenderFragment)(text => text.AddContent(24, ContentText)));
			content.CloseComponent();

			if (!string.IsNullOrWhiteSpace(Details))
			{
				content.OpenComponent<MudText>(25);
				content.AddComponentParameter(26, "Typo", Typo.body2);
				content.AddComponentParameter(27, "Color", Color.Secondary);
				content.AddComponentParameter(28, "Class", "mt-2");
				content.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, Details)));
				content.CloseComponent();
			}

			if (ShowWarning)
			{
				content.OpenComponent<MudAlert>(31);
				content.AddComponentParameter(32, "Severity", Severity.Warning);
				content.AddComponentParameter(33, "Class", "mt-3");
				content.AddAttribute(34, "ChildContent", (RenderFragment)(alert => alert.AddContent(35, Msg.Get(Err.Dialog.ActionCannotBeUndone))));
				content.CloseComponent();
			}
		}));
		// Cancel is placed first and only the confirm button takes the Color and the filled
		// variant.
		__builder.AddAttribute(36, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(37);
			actions.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddComponentParameter(39, "Variant", Variant.Text);
			actions.AddAttribute(40, "ChildContent", (RenderFragment)(button => button.AddContent(41, Msg.Get(Err.Dialog.BtnCancel))));
			actions.CloseComponent();
			actions.AddMarkupContent(42, "\r\n\t\t");
			actions.OpenComponent<MudButton>(43);
			actions.AddComponentParameter(44, "Color", Color);
			actions.AddComponentParameter(45, "Variant", Variant.Filled);
			actions.AddComponentParameter(46, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
			actions.AddAttribute(47, "ChildContent", (RenderFragment)(button => button.AddContent(48, ButtonText)));
			actions.CloseComponent();
		}));
		__builder.CloseComponent();
	}
}
