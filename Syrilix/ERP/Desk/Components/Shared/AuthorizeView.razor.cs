/*
 * Renders ChildContent for an authenticated user and NotAuthorized for everyone else.
 */
using Syrilix.ERP.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syrilix.ERP.Desk.Components.Shared;

public class AuthorizeView : ComponentBase
{
    [Inject] private IAuthStateService AuthStateService { get; set; } = null!;

    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter] public RenderFragment NotAuthorized { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The flag is read only during rendering; nothing here listens for login changes, so
        // something else must trigger a re-render.
        if (AuthStateService.IsAuthenticated)
        {
            builder.AddContent(0, ChildContent);
            return;
        }

        builder.AddContent(1, NotAuthorized);
    }
}
