/*
 * Loads the tenant's cloud storage configuration once on init and copies it into an editable save
 * request. The user can then test or save that request through the injected client service. Test
 * and save share one busy flag. A successful save replaces both the shown configuration and the
 * edit model with the server's reply. Errors and exceptions end up as snackbar messages instead of
 * being thrown.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.Cloud.Client;
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Components;

/// <summary>
/// Screen to view, test and save the tenant's cloud storage configuration through <see cref="ITenantCloudClientService"/>.
/// </summary>
public partial class CloudConfig : ComponentBase
{
	[Inject] private ITenantCloudClientService TenantCloudClientService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	/// <summary>Content shown in the header (e.g. a help button).</summary>
	[Parameter] public RenderFragment? HeaderActions { get; set; }

	private MudForm? _form;
	private bool _isValid = true;
	/// <summary>
	/// Starts true and becomes false once the first load ends, whether it succeeded, returned no
	/// data or threw.
	/// </summary>
	private bool _isLoading = true;
	private bool _isBusy;
	private GetTenantCloudConfigResponse? _config;
	/// <summary>
	/// Form model that is replaced by a new instance on each load or save instead of being changed
	/// in place.
	/// </summary>
	private SaveTenantCloudConfigRequest _model = new();

	protected override async Task OnInitializedAsync()
	{
		try
		{
			var response = await TenantCloudClientService.GetConfigAsync();
			if (response.Status && response.Data is not null)
			{
				SetConfig(response.Data);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add($"No se pudo cargar la configuración cloud: {ex.Message}", Severity.Error);
		}
		finally
		{
			_isLoading = false;
		}
	}

	/// <summary>
	/// Copies provider, bucket or container, region, custom domain and inactive flag into a fresh
	/// request, so any unsaved edits are dropped.
	/// </summary>
	private void SetConfig(GetTenantCloudConfigResponse config)
	{
		_config = config;
		_model = new SaveTenantCloudConfigRequest
		{
			Provider = config.Provider,
			BucketOrContainerName = config.BucketOrContainerName,
			Region = config.Region,
			CustomDomainOrCdnUrl = config.CustomDomainOrCdnUrl,
			Inactive = config.Inactive
		};
	}

	/// <summary>
	/// Builds a throwaway response only to reuse its ProviderName text for the given provider
	/// value.
	/// </summary>
	private static string ProviderName(CloudStorageProvider provider)
		=> new GetTenantCloudConfigResponse { Provider = provider }.ProviderName;

	private async Task TestConnectionAsync()
	{
		_isBusy = true;
		try
		{
			var response = await TenantCloudClientService.TestConnectionAsync(_model);
			// Success needs both the envelope status and Data.Success; an empty message falls back
			// to a default text.
			if (response.Status && response.Data is { Success: true })
				Snackbar.Add(string.IsNullOrEmpty(response.Data.Message) ? "Conexión exitosa." : response.Data.Message, Severity.Success);
			else
				Snackbar.Add(response.Data?.Message ?? response.Error?.ErrorMessage ?? "No se pudo conectar con el proveedor.", Severity.Error);
		}
		catch (Exception ex)
		{
			Snackbar.Add($"Error al probar la conexión: {ex.Message}", Severity.Error);
		}
		finally
		{
			_isBusy = false;
		}
	}

	private async Task SaveAsync()
	{
		// Validation runs first, and when _isValid is false afterwards no request is sent.
		await _form!.Validate();
		if (!_isValid) return;

		_isBusy = true;
		try
		{
			var response = await TenantCloudClientService.SaveConfigAsync(_model);
			if (response.Status && response.Data is not null)
			{
				SetConfig(response.Data);
				Snackbar.Add("Configuración cloud guardada.", Severity.Success);
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo guardar la configuración cloud.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add($"Error al guardar la configuración cloud: {ex.Message}", Severity.Error);
		}
		finally
		{
			_isBusy = false;
		}
	}
}
