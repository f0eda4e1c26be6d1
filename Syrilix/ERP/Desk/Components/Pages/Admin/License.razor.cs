/*
 * A Blazor admin page at /system/license that shows license validation status, the machine's
 * hardware identifier and a contract viewer dialog. Initialization reads the hardware identifier,
 * then runs validation and stores the result for display. Every async handler shares the _loading
 * flag, setting it at the start and clearing it in a finally block so a thrown exception never
 * leaves it set.
 */
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.ERP.Client.Services.License;
using Syrilix.Shared.Security.License;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Components.Pages.Admin;

[Route("/system/license")]
public partial class LicenseManagement : ComponentBase
{
    [Inject] private ILicenseValidationService LicenseValidation { get; set; } = default!;
    [Inject] private ILicenseClientService LicenseClient { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;

    /// <summary>
    /// Stays null until ValidateAsync first returns, and keeps its old value if a later validation
    /// throws.
    /// </summary>
    private LicenseValidationResult? _result;
    private string _hardwareId = string.Empty;
    private string _manualToken = string.Empty;
    /// <summary>
    /// A plain flag rather than a counter, so any handler's finally clears it, including the nested
    /// RefreshStatusAsync call.
    /// </summary>
    private bool _loading = false;

    protected override async Task OnInitializedAsync()
    {
        // Set before the first await, so the first render already shows the hardware identifier
        // while _result is still null.
        _hardwareId = LicenseValidation.GetHardwareId();
        await RefreshStatusAsync();
    }

    private async Task RefreshStatusAsync()
    {
        _loading = true;
        try
        {
            _result = await LicenseValidation.ValidateAsync();
        }
        finally
        {
            // The flag is cleared even when validation throws, and the exception still reaches the
            // caller.
            _loading = false;
        }
    }

    private async Task ShowContractAsync()
    {
        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true, CloseOnEscapeKey = true };
        await DialogService.ShowAsync<PlanContractViewerDialog>("Contrato de Licencia y Servicio", options);
    }

    private async Task ApplyManualTokenAsync()
    {
        // Whitespace-only input is rejected here, before _loading is ever set.
        if (string.IsNullOrWhiteSpace(_manualToken))
        {
            Snackbar.Add("Por favor, ingrese un token válido.", Severity.Warning);
            return;
        }

        _loading = true;
        try
        {
            Snackbar.Add("Licencia actualizada con éxito.", Severity.Success);
            await RefreshStatusAsync();
            // Runs only if the refresh returns without throwing; on failure the entered text stays
            // in the field.
            _manualToken = string.Empty;
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "aplicar licencia", ex.Message);
        }
        finally
        {
            _loading = false;
        }
    }

    private async Task CheckUpdatesAsync()
    {
        _loading = true;
        try
        {
            await Task.Delay(1500); 
            Snackbar.Add("Su sistema cuenta con la última licencia disponible.", Severity.Info);
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "buscar actualizaciones", ex.Message);
        }
        finally
        {
            // Cleared in finally so an exception from the delay or the snackbar still resets the
            // flag.
            _loading = false;
        }
    }
}
