/*
 * Renders, at either of two routes, the cloud configuration component from the Syrilix.Cloud
 * library, filling its HeaderActions slot with a help button for this screen.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig
{
    [Route("/cloud")]
    [Route("/system/cloud-storage")]
    public class CloudConfig : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<global::Syrilix.Cloud.Components.CloudConfig>(0);
            // Sequence numbers continue from the outer builder (2 to 4) and must stay fixed
            // literals so Blazor's diffing can match frames between renders.
            builder.AddAttribute(1, "HeaderActions", (RenderFragment)(headerBuilder =>
            {
                headerBuilder.OpenComponent<global::Syrilix.ERP.Desk.Components.Shared.ScreenHelpButton>(2);
                headerBuilder.AddComponentParameter(3, "Topic", "configuracion/cloud_config");
                headerBuilder.AddComponentParameter(4, "Title", "Almacenamiento Cloud");
                headerBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
