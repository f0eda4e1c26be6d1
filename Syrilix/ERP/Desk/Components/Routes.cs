/*
 * Sets up page routing: a Router scans this assembly for routable components, renders the matched
 * one inside MainLayout and shows the NotFound page when nothing matches. After each match, focus
 * moves to the page's first h1 element.
 */
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace Syrilix.ERP.Desk.Components;

public class Routes : ComponentBase
{
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		// The integer arguments are sequence numbers the renderer uses to diff render trees, so
		// each must stay constant and unique within this method.
		__builder.OpenComponent<Router>(0);
		__builder.AddComponentParameter(1, "AppAssembly", RuntimeHelpers.TypeCheck<Assembly>(typeof(Routes).Assembly));
		__builder.AddComponentParameter(2, "NotFoundPage", RuntimeHelpers.TypeCheck<global::System.Type>(typeof(global::Syrilix.ERP.Desk.Components.Pages.NotFound)));
		// The matched RouteData is passed to both RouteView and FocusOnNavigate, so focus moves
		// within the page that was actually rendered.
		__builder.AddAttribute(3, "Found", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.RouteData>)((routeData) => (__builder2) => {
			__builder2.OpenComponent<global::Microsoft.AspNetCore.Components.RouteView>(4);
			__builder2.AddComponentParameter(5, "RouteData", RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.RouteData>(routeData));
			__builder2.AddComponentParameter(6, "DefaultLayout", RuntimeHelpers.TypeCheck<global::System.Type>(typeof(global::Syrilix.ERP.Desk.Components.Layout.MainLayout)));
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(7, "\r\n\t\t");
			__builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.FocusOnNavigate>(8);
			__builder2.AddComponentParameter(9, "RouteData", RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.RouteData>(routeData));
			__builder2.AddComponentParameter(10, "Selector", "h1");
			__builder2.CloseComponent();
		}));
		__builder.CloseComponent();
	}
}
