/*
 * Renders a centered card for authentication pages. A MudPaper holds a header with an icon, the
 * fixed brand word followed by AppName, a subtitle and an optional caption. The caller's
 * ChildContent comes below the header. Everything comes from parameters, so the component keeps no
 * state and has no lifecycle logic.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Syrilix.Authorization.UI;

public class AuthShell : ComponentBase
{
	/// <summary>
	/// Raw SVG path markup handed to MudIcon, so callers can swap in their own path elements.
	/// </summary>
	[Parameter] public string Icon { get; set; } = """<path d="M0 0h24v24H0z" fill="none"/><path d="M18 8h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm-6 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zm3.1-9H8.9V6c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2z"/>""";
	[Parameter] public string AppName { get; set; } = string.Empty;
	[Parameter] public string Subtitle { get; set; } = string.Empty;
	[Parameter] public string? Caption { get; set; }
	[Parameter] public RenderFragment? ChildContent { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		// Each integer argument is a fixed sequence number that the renderer uses to match output
		// between renders, so every number here must stay unique and unchanged.
		__builder.OpenElement(0, "div");

		__builder.AddAttribute(1, "class", "auth-shell");

		// This bare attribute is repeated on each element built here and matches Blazor's CSS
		// isolation scope, so the component's scoped styles apply to these elements.
		__builder.AddAttribute(2, "b-1wzt3wnxzl");

		__builder.OpenComponent<MudPaper>(3);

		__builder.AddComponentParameter(4, "Elevation", (object)24);

		__builder.AddComponentParameter(5, "Class", (object)"auth-card pa-8 pa-md-10 rounded-xl");

		// MudPaper's body is a nested fragment with its own builder, and its sequence numbers
		// carry on from the outer ones.
		__builder.AddAttribute(6, "ChildContent", (RenderFragment)((__builder2) => {

			__builder2.OpenElement(7, "div");

			__builder2.AddAttribute(8, "class", "d-flex flex-column align-center mb-6");

			__builder2.AddAttribute(9, "b-1wzt3wnxzl");

			__builder2.OpenElement(10, "div");

			__builder2.AddAttribute(11, "class", "auth-glow-avatar mb-3");

			__builder2.AddAttribute(12, "b-1wzt3wnxzl");

			__builder2.OpenComponent<MudIcon>(13);

			__builder2.AddComponentParameter(14, "Icon", (object)Icon);

			__builder2.AddComponentParameter(15, "Class", (object)"auth-brand-icon");

			__builder2.CloseComponent();

			__builder2.CloseElement();

			__builder2.AddMarkupContent(16, "\r\n\r\n            ");

			__builder2.OpenElement(17, "h2");

			__builder2.AddAttribute(18, "class", "auth-brand-title mb-1");

			__builder2.AddAttribute(19, "b-1wzt3wnxzl");

			// The brand word is static markup. AppName is added as text content, so its value is
			// HTML-encoded rather than parsed.
			__builder2.AddMarkupContent(20, "<span class=\"auth-brand-main\" b-1wzt3wnxzl>SYRILIX</span> ");

			__builder2.OpenElement(21, "span");

			__builder2.AddAttribute(22, "class", "auth-brand-accent");

			__builder2.AddAttribute(23, "b-1wzt3wnxzl");

			__builder2.AddContent(24, AppName);

			__builder2.CloseElement();

			__builder2.CloseElement();

			__builder2.AddMarkupContent(25, "\r\n\r\n            ");

			__builder2.OpenElement(26, "p");

			__builder2.AddAttribute(27, "class", "auth-brand-subtitle mb-2");

			__builder2.AddAttribute(28, "b-1wzt3wnxzl");

			__builder2.AddContent(29, Subtitle);

			__builder2.CloseElement();

			// The caption block is skipped when Caption is null, empty or whitespace, while the
			// subtitle paragraph is always emitted even when empty.
			if (!string.IsNullOrWhiteSpace(Caption))
			{
				__builder2.OpenComponent<MudText>(30);

				__builder2.AddComponentParameter(31, "Typo", (object)Typo.caption);

				__builder2.AddComponentParameter(32, "Align", (object)Align.Center);

				__builder2.AddComponentParameter(33, "Class", (object)"auth-caption");

				__builder2.AddAttribute(34, "ChildContent", (RenderFragment)((__builder3) => {

					__builder3.AddContent(35, Caption);

				}));

				__builder2.CloseComponent();
			}

			__builder2.CloseElement();

			__builder2.AddMarkupContent(36, "\r\n\r\n        ");

			// Caller content is placed inside the paper after the header block.
			__builder2.AddContent(37, ChildContent);

		}));

		__builder.CloseComponent();

		__builder.CloseElement();
	}
}
