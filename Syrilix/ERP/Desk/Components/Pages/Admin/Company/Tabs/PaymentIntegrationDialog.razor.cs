/*
 * Dialog that loads, edits and saves one payment gateway integration held in _model. On open, an
 * existing record is fetched when a non-empty IntegrationId is given; otherwise the form starts
 * new. Changing the provider sets its default base URL. Save validates the form, sends _model to
 * the integration service, and closes the dialog with a true result on success. The webhook URL
 * shown to the user is built from the HTTP client's base address, the tenant and the provider.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs;

/// <summary>
/// Side Dialog for creating and Managing Payment Gateway Integrations.
/// </summary>
public partial class PaymentIntegrationDialog
{
	private MudForm _form = default!;
	private bool _isSaving;

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

	/// <summary>
	/// Gets or sets the Integration ID to edit. If null, creates a new Integration.
	/// </summary>
	[Parameter] public Guid? IntegrationId { get; set; }

	[Inject] private IPaymentIntegrationClientService PaymentIntegrationService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private HttpClient HttpClient { get; set; } = default!;
	[Inject] private Syrilix.Authorization.Contracts.ActiveUser ActiveUser { get; set; } = default!;
	[Inject] private Microsoft.JSInterop.IJSRuntime JSRuntime { get; set; } = default!;

	private string WebhookUrl
	{
		get
		{
			var baseAddr = HttpClient.BaseAddress?.ToString().TrimEnd('/') ?? string.Empty;
			var apiUrl = baseAddr.EndsWith("/api", StringComparison.OrdinalIgnoreCase)
				? baseAddr[..^4]
				: baseAddr;

			var tenantId = ActiveUser.TenantId;
			var pathPrefix = string.Equals(_model.Provider, "Payway", StringComparison.OrdinalIgnoreCase) ? "posnet" : "mercadopago";
			return $"{apiUrl}/api/{pathPrefix}/webhook/{tenantId}";
		}
	}

	private async Task CopyWebhookUrl()
	{
		if (!string.IsNullOrEmpty(WebhookUrl))
		{
			await JSRuntime.InvokeVoidAsync("navigator.clipboard.writeText", WebhookUrl);
			Snackbar.Add("URL de Webhook copiada al portapapeles", Severity.Success);
		}
	}

	/// <inheritdoc />
	protected override async Task OnInitializedAsync()
	{
		// A null or empty Guid means a new integration, so nothing is loaded.
		if (IntegrationId.HasValue && IntegrationId.Value != Guid.Empty)
		{
			await LoadIntegration();
		}
	}

	private async Task LoadIntegration()
	{
		try
		{
			var response = await PaymentIntegrationService.GetIntegrationByIdAsync(IntegrationId!.Value);
			// Only a successful status with non-null data replaces the model; any other result, or
			// an exception, shows an error and cancels the dialog.
			if (response.Status && response.Data is { } data)
			{
				_model = new SavePaymentIntegrationRequest
				{
					Id = data.Id,
					Name = data.Name,
					Provider = data.Provider,
					BaseUrl = data.BaseUrl,
					AccessToken = data.AccessToken,
					PublicKey = data.PublicKey,
					MerchantId = data.MerchantId,
					Channel = data.Channel,
					WebhookSecret = data.WebhookSecret,
					UseSandbox = data.UseSandbox,
					IsDefault = data.IsDefault,
					Inactive = data.Inactive
				};
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al cargar la integración", Severity.Error);
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}

	/// <summary>
	/// Sets the provider's default base URL and clears the field that provider does not use.
	/// Provider names other than these two exact values leave the other fields unchanged.
	/// </summary>
	private void OnProviderChanged(string provider)
	{
		_model.Provider = provider;
		// Set default base URL based on provider
		if (provider == "MercadoPago")
		{
			_model.BaseUrl = "https://api.mercadopago.com";
			_model.MerchantId = null;
		}
		else if (provider == "Payway")
		{
			_model.BaseUrl = "https://api-sandbox.payway.com.ar";
			_model.PublicKey = null;
		}
	}

	private async Task Save()
	{
		await _form.ValidateAsync();
		// An invalid form returns before any request or busy state.
		if (!_form.IsValid) return;

		// The busy flag is rendered before the await, and the finally block clears it whatever the
		// outcome.
		_isSaving = true;
		StateHasChanged();

		try
		{
			var response = await PaymentIntegrationService.SaveIntegrationAsync(_model);
			if (response.Status)
			{
				Snackbar.Add(Err.Ui.IntegrationSavedSuccess, Severity.Success);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				// A failed save keeps the dialog open so the user can correct and retry.
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar la integración", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			_isSaving = false;
			StateHasChanged();
		}
	}

	private void Cancel() => MudDialog.Cancel();
}
