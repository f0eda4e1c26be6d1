/*
 * Renders ChildContent only while the license state reports the named feature; otherwise it
 * renders Fallback, or nothing if Fallback is null. It subscribes to the license-change event on
 * initialization and re-renders on each change. Dispose removes the handler.
 */
using Microsoft.AspNetCore.Components;
using Syrilix.ERP.Client.Services.Licensing;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Componente para condicionar el renderizado de contenido basado en features de licencia.
/// </summary>
public class FeatureGate : ComponentBase, IDisposable
{
    [Parameter]
    public string Feature { get; set; } = string.Empty;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public RenderFragment? Fallback { get; set; }

    [Inject]
    protected ILicenseStateService LicenseState { get; set; } = null!;

    /// <summary>
    /// Queried on every render rather than cached, so a re-render alone picks up the current
    /// license.
    /// </summary>
    protected bool IsVisible => LicenseState.HasFeature(Feature);

    protected override void OnInitialized()
    {
        LicenseState.OnLicenseChanged += OnLicenseChanged;
    }

    private void OnLicenseChanged()
    {
        // InvokeAsync moves the re-render onto the component's dispatcher, since the event may be
        // raised from another thread.
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        LicenseState.OnLicenseChanged -= OnLicenseChanged;
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (IsVisible)
        {
            __builder.AddContent(0, ChildContent);
        }
        else if (Fallback != null)
        {
            __builder.AddContent(1, Fallback);
        }
    }
}
