/*
 * Renders a loading indicator: a container holding three styled dots and, unless ShowText is
 * false, a Spanish loading caption.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;


namespace Syrilix.ERP.Desk.Components.Shared;

public class SyrilixLoader : ComponentBase
{
	[Parameter]
	public bool ShowText { get; set; } = true;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "Syrilix-loader-container");
		builder.AddAttribute(2, "b-ma5cx5ssdq");
		// The dots are fixed markup, emitted as a single string.
		builder.AddMarkupContent(3,
			"<div class=\"Syrilix-wrapper\" b-ma5cx5ssdq>" +
			"<div class=\"Syrilix\" b-ma5cx5ssdq></div>" +
			"<div class=\"Syrilix\" b-ma5cx5ssdq></div>" +
			"<div class=\"Syrilix\" b-ma5cx5ssdq></div>" +
			"</div>");
		// This flag controls only the caption; the dots always render.
		if (ShowText)
		{
			builder.AddMarkupContent(4, "<div class=\"loading-text\" b-ma5cx5ssdq>Cargando...</div>");
		}
		builder.CloseElement();
	}
}
