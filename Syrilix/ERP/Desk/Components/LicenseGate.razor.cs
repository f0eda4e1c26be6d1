/*
 * Gates the app on a device license check. On init it subscribes to the license service's
 * invalidation event and validates once; a thrown error becomes an invalid result carrying the
 * message. The hardware id shown comes from the result, or from the service when the result's id
 * is blank. Only a valid result starts the hourly revalidation. A later invalidation event swaps
 * in the new result and re-renders on the component's dispatcher.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Syrilix.Authorization.UI;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.Shared.Security.License;

namespace Syrilix.ERP.Desk.Components;

/// <summary>
/// Componente raíz: valida la licencia del dispositivo antes de todo. Rechazada, muestra el error y el identificador
/// de hardware; aceptada, muestra las rutas e inicia la revalidación periódica, que vuelve a bloquear si la licencia deja de valer.
/// </summary>
public partial class LicenseGate : ComponentBase, IDisposable
{
    private static readonly TimeSpan RevalidationInterval = TimeSpan.FromHours(1);

    [Inject]
    private ILicenseValidationService LicenseService { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    private LicenseValidationResult? _result;
    private string? _hardwareId;
    /// <summary>
    /// Starts true, so nothing renders as licensed before the first check ends.
    /// </summary>
    private bool _checking = true;

    private readonly MudTheme _darkTheme = new()
    {
        PaletteDark = new PaletteDark
        {
            Primary = "#00BCD4",
            Secondary = "#26C6DA",
            Background = "#121212",
            Surface = "#1E1E1E",
            TextPrimary = "rgba(255,255,255, 0.90)",
            TextSecondary = "rgba(255,255,255, 0.60)",
            LinesDefault = "rgba(255,255,255, 0.12)",
        }
    };

    protected override async Task OnInitializedAsync()
    {
        LicenseService.OnLicenseInvalid += HandleLicenseInvalid;
        await ValidateAsync();
    }

    private async Task ValidateAsync()
    {
        _checking = true;
        try
        {
            _result = await LicenseService.ValidateAsync();
        }
        catch (Exception ex)
        {
            // An exception becomes an invalid result, so the error view shows instead of the app
            // failing.
            _result = new LicenseValidationResult
            {
                IsValid = false,
                ErrorMessage = $"No se pudo validar la licencia con el servidor: {ex.Message}"
            };
        }

        // A blank display id falls back to the service's own hardware id.
        _hardwareId = string.IsNullOrWhiteSpace(_result.HardwareIdForDisplay)
            ? LicenseService.GetHardwareId()
            : _result.HardwareIdForDisplay;
        _checking = false;

        if (_result.IsValid)
        {
            // Starts only after a valid result, so a failed first check never schedules
            // revalidation.
            LicenseService.StartPeriodicRevalidation(RevalidationInterval);
        }
    }

    private void HandleLicenseInvalid(LicenseValidationResult result)
    {
        // The event can be raised outside the render context, so the state change is marshalled
        // through InvokeAsync.
        InvokeAsync(() =>
        {
            _result = result;
            _hardwareId = string.IsNullOrWhiteSpace(result.HardwareIdForDisplay) ? LicenseService.GetHardwareId() : result.HardwareIdForDisplay;
            StateHasChanged();
        });
    }

    private async Task CopyHardwareIdAsync()
    {
        try
        {
            // Writes through the browser clipboard API over JS interop; any failure shows a
            // warning instead.
            await JSRuntime.InvokeVoidAsync("navigator.clipboard.writeText", _hardwareId);
            Snackbar.Add("Identificador copiado al portapapeles.", Severity.Success);
        }
        catch
        {
            Snackbar.Add("No se pudo copiar el identificador.", Severity.Warning);
        }
    }

    public void Dispose()
    {
        // Detaches the handler so the license service no longer calls into this component.
        LicenseService.OnLicenseInvalid -= HandleLicenseInvalid;
    }
}
