/*
 * Renders a user summary card. A MudAvatar shows either the image at AvatarUrl or a single
 * initial, and MudText lines below it show the full name and the email. The component holds no
 * state, and the initial is worked out from FullName on every render.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syrilix.Authorization.UI;

public class AuthUserCard : ComponentBase
{
	[Parameter] public string? FullName { get; set; }
	[Parameter] public string? Email { get; set; }
	[Parameter] public string? AvatarUrl { get; set; }

	/// <summary>
	/// Uppercases the first character of FullName with the invariant culture, so "maria" gives 'M'.
	/// A null, empty or whitespace name gives 'U'.
	/// </summary>
	private char Initial => string.IsNullOrWhiteSpace(FullName) ? 'U' : char.ToUpperInvariant(FullName[0]);

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
			__builder.OpenElement(0, "div");

			__builder.AddAttribute(1, "class", "auth-user-wrapper");

			__builder.OpenElement(2, "div");

			__builder.AddAttribute(3, "class", "d-flex flex-column align-center my-4 pa-4 rounded-xl auth-user-card");

			__builder.OpenComponent<MudAvatar>(4);

			__builder.AddComponentParameter(5, "Color", (object)Color.Secondary);

			__builder.AddComponentParameter(6, "Variant", (object)Variant.Filled);

			__builder.AddComponentParameter(7, "Class", (object)"auth-avatar mb-3");

			__builder.AddAttribute(8, "ChildContent", (RenderFragment)((__builder2) => {

				// Any non-empty AvatarUrl becomes the image source, with FullName as its alt text.
				// Only a null or empty URL falls back to the initial.
				if (!string.IsNullOrEmpty(AvatarUrl))
				{
					__builder2.OpenComponent<MudImage>(9);

					__builder2.AddComponentParameter(10, "Src", (object)AvatarUrl);

					__builder2.AddComponentParameter(11, "Alt", (object)FullName);

					__builder2.CloseComponent();
				}
				else
				{
					__builder2.AddContent(12, Initial);
				}

			}));

			__builder.CloseComponent();

			__builder.AddMarkupContent(13, "\r\n        ");

			__builder.OpenComponent<MudText>(14);

			__builder.AddComponentParameter(15, "Typo", (object)Typo.subtitle1);

			__builder.AddComponentParameter(16, "Class", (object)"auth-user-name");

			__builder.AddAttribute(17, "ChildContent", (RenderFragment)((__builder2) => {

				// A null FullName or Email still creates its MudText line, just with no text
				// inside.
				__builder2.AddContent(18, FullName);

			}));

			__builder.CloseComponent();

			__builder.AddMarkupContent(19, "\r\n        ");

			__builder.OpenComponent<MudText>(20);

			__builder.AddComponentParameter(21, "Typo", (object)Typo.caption);

			__builder.AddComponentParameter(22, "Class", (object)"auth-user-email");

			__builder.AddAttribute(23, "ChildContent", (RenderFragment)((__builder2) => {

				__builder2.AddContent(24, Email);

			}));

			__builder.CloseComponent();

			__builder.CloseElement();

			__builder.CloseElement();
	}
}
