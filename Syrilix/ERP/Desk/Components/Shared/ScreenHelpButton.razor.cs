/*
 * Code-behind for a help button whose OpenHelp handler passes the required Topic and optional
 * Title to the injected HelpStateService; the other parameters only shape the button's look.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Desk.Services;

namespace Syrilix.ERP.Desk.Components.Shared;

public partial class ScreenHelpButton : ComponentBase
{
    [Parameter]
    [EditorRequired]
    public string Topic { get; set; } = string.Empty;

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public string TooltipText { get; set; } = "Ayuda de esta pantalla";

    [Parameter]
    public Color Color { get; set; }

    [Parameter]
    public Size Size { get; set; } = Size.Medium;

    [Parameter]
    public string? Class { get; set; }

    [Inject]
    private HelpStateService HelpStateService { get; set; } = null!;

    private void OpenHelp()
    {
        // A blank or whitespace-only Topic makes the click do nothing, so the service never
        // receives an empty topic.
        if (!string.IsNullOrWhiteSpace(Topic))
        {
            HelpStateService.OpenHelp(Topic, Title);
        }
    }
}
